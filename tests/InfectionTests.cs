/*
 * Drives the infection match through a simulated host at sixty frames a second and checks it from
 * the outside: the wave countdown, spawning, bosses, zombie pathing, bites, kills, ownership
 * handed between clients, and the end-screen record and pay. Match loads the scene with the saved
 * difficulty, and RunUntil advances frames until a condition holds or fails the test. The Shoot
 * and Bite helpers inject the same Photon RPCs and animation messages that guns and attack clips
 * send, so each step runs the game's own handlers. The tests share BotManager.instance, the HUD
 * time line and the local CharacterMotor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoverShooter;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class InfectionTests : TestBase
{
    /// <summary>The match scene in infection mode, as the menu's Play loads it, about a second in.</summary>
    private static BotManager Match(int difficulty, int mode = 10)
    {
        // The difficulty goes into PlayerPrefs before the scene loads, so the BotManager sees it
        // when it starts; a room property can still override it, as the room test shows.
        PlayerPrefs.SetInt("biDifficult", difficulty);
        Match(mode, 0.5f);
        return BotManager.instance;
    }

    private static void RunUntil(Func<bool> done, float seconds = 40f)
    {
        // One loop pass is one frame, so seconds * 60 passes cover the simulated time. The loop
        // stops early once done() holds, and the Assert after it fails the test on a timeout.
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    /// <summary>The attack clip's hit event (Attack), sent by each zombie whose attack has just begun.</summary>
    private static void Bite()
    {
        // The loop walks a copy of Bots, so it keeps going if a bite changes the list. The
        // normalizedTime check sends each attack's hit only once, in its first frames, as the clip
        // event would.
        foreach (var b in BotManager.instance.Bots.ToArray())
            if (Attacking(b) && b.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.02f) b.SendMessage("Attack");
    }

    private static bool Attacking(Bot b)
    {
        // Only layer 0 is read; both attack states count.
        var s = b.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        return s.IsName("Attack0") || s.IsName("Attack1");
    }

    private static float Dist(Bot b) => Vector3.Distance(b.transform.position, Me.transform.position);
    private static int Kills => UnityEngine.Object.FindObjectOfType<KillCounterGui>().count;
    private static string Line => GuiManager.instance.TimeText.text;
    private static CharacterMotor Me => CharacterMotor.myPlayer;
    /// <summary>
    /// The tests read these slots by index and compare them with what the zombie shows: 1 with the
    /// bite's killerID, 2 with the animator's Anim float, 5 with its health, 6 with the agent speed
    /// and 7 with the bite damage (100 to 88 is 12).
    /// </summary>
    private static object[] Data(Bot bot) => bot.GetComponent<PhotonView>().instantiationData;

    /// <summary>A shot at the zombie, as a gun's hit sends it.</summary>
    private static void Shoot(Bot bot, float damage, int shooter = 1)
    {
        // It is sent to all targets, so the local handler runs at once and the asserts after a
        // Shoot need no extra frame.
        bot.GetComponent<PhotonView>().RPC("OnHitPhoton", PhotonTargets.All, Vector3.up, damage, shooter);
    }

    /// <summary>A killing shot; a zombie that Bob's client owns dies when that client sends its death.</summary>
    private static void OwnersKill(Bot bot)
    {
        Shoot(bot, 1000f);
        // A hit on a zombie another client owns does not kill it here, so the owner's buffered
        // death is sent by hand.
        if (!bot.GetComponent<PhotonView>().isMine) bot.GetComponent<PhotonView>().RPC("OnDeadPhoton", PhotonTargets.AllBuffered, Vector3.zero, 1);
    }

    /// <summary>Every zombie of the wave shot as it comes, until the wave's boss fight begins.</summary>
    private static void ClearWave(BotManager bm, HashSet<Bot> seen = null)
    {
        RunUntil(() =>
        {
            // Only bots with a MaxHealth above zero are shot. Each one shot is recorded in seen,
            // which lets the caller count the whole wave.
            foreach (var b in bm.Bots.Where(b => b.MaxHealth > 0).ToArray()) { seen?.Add(b); Shoot(b, 100f); }
            return Line.Contains("Boss");
        }, 60f);
    }

    [Fact]
    public void WavesCountDownSpawnAndAdvance()
    {
        var bm = Match(1);
        // Before the jump the fog ends at 400; once a wave starts it closes in to about 100.
        Assert.Equal(400f, RenderSettings.fogEndDistance);
        Assert.Equal(new Color(0.764151f, 0.2685507f, 0.01802243f), Camera.main.backgroundColor);
        Assert.Equal(1, bm.difficult);
        IngameManager.instance.JumpBtnPress();
        // The countdown starts at 0:30 only after the jump button is pressed; after 12 more
        // seconds it reads 0:18.
        RunUntil(() => Line == "最初尸潮: 0:30", 1f);
        Host.Run(12f);
        Assert.Equal("最初尸潮: 0:18", Line);
        Assert.Empty(bm.Bots);   // no bosses in wave 0 at difficulty 1

        var seen = new HashSet<Bot>();
        RunUntil(() =>
        {
            // seen.Add is true only the first time a bot appears, so each one's spawn point is
            // checked once: never within 39.9 of the player.
            foreach (var b in bm.Bots.Where(seen.Add))
                Assert.True(Vector3.Distance(b.transform.position, Me.transform.position) > 39.9f);
            // The field holds 20 at once while the line counts 30 for the wave; after three more
            // seconds the count is still 20.
            return bm.Bots.Count == 20;
        });
        Host.Run(3f);
        Assert.Equal(20, bm.Bots.Count);
        Assert.Equal("波数: 1\t 僵尸: 30", Line);
        Assert.InRange(RenderSettings.fogEndDistance, 100f, 102f);
        var music = bm.GetComponents<AudioSource>();
        Assert.True(music[0].isPlaying);
        // At difficulty 1 in wave 1 every zombie carries 1, 65 and 12 in slots 4, 5 and 7.
        Assert.All(bm.Bots, b => Assert.Equal(new object[] { 1f, 65f, 12f }, new[] { Data(b)[4], Data(b)[5], Data(b)[7] }));

        var gun = new GameObject("M4").AddComponent<Gun>();
        // An empty gun and 40 health, so the refill after the boss is visible: health returns to
        // 100 and the clip to 30.
        gun.Clip = 0; gun.AllClip = 0;
        Me.Weapons[0].Item = gun.gameObject;
        Me.GetComponent<CharacterHealth>().Health = 40f;
        Shoot(bm.Bots[0], 100f);
        // One kill lowers the remaining count from 30 to 29.
        Assert.Equal("波数: 1\t 僵尸: 29", Line);
        ClearWave(bm, seen);
        Assert.Equal(30, seen.Count);   // the whole wave came before the boss
        Assert.Equal("波数: 1\t Boss: 1", Line);
        Assert.True(music[1].isPlaying && !music[0].isPlaying);   // the boss music
        // The boss carries 2.6 in slot 4, where the common zombies carried 1.
        Assert.Equal(2.6f, (float)Data(bm.Bots[0])[4], 3);
        Assert.Equal(30, Kills);
        Shoot(bm.Bots[0], 1000f);
        RunUntil(() => Line.StartsWith("最初尸潮"), 2f);
        Assert.Equal(100f, Me.GetComponent<CharacterHealth>().Health);
        Assert.Equal(30, gun.Clip);
        Host.Run(31f);
        Assert.StartsWith("波数: 2\t 僵尸: ", Line);
        // In wave 2 slots 5 and 7 rise from 65 and 12 to 75 and 14, and the slot-6 speed falls
        // between 2.69 and 3.01.
        Assert.All(bm.Bots, b => Assert.Equal(new object[] { 75f, 14f }, new[] { Data(b)[5], Data(b)[7] }));
        Assert.All(bm.Bots, b => Assert.InRange((float)Data(b)[6], 2.69f, 3.01f));
    }

    [Fact]
    public void RoomDifficultyBossesPushApartAndRespawnOnTheMountain()
    {
        Make<PlayerNetwork>();
        PhotonNetwork.ConnectUsingSettings("1");
        // The room's custom property difficult is 3 while the saved value stays 1, so the match
        // must take the room's value.
        PhotonNetwork.CreateRoom("Z", new RoomOptions { CustomRoomProperties = new Hashtable { { "difficult", 3 } } });
        var bob = Host.AddPhotonPlayer("Bob");
        var bm = Match(1, 11);   // the room's difficulty, not the saved one
        Assert.Equal(3, bm.difficult);
        Host.Run(1f);
        Assert.Equal("最初尸潮: 0:30", Line);   // wave 0 is a countdown, with no bosses at any difficulty
        Assert.Empty(bm.Bots);
        ClearWave(bm);
        RunUntil(() => bm.Bots.Count(b => b.MaxHealth > 0) == 3, 1f);
        Assert.Equal("波数: 1\t Boss: 3", Line);   // one more boss a difficulty step
        Host.Run(2f);
        // All three bosses are in BotsInvalid, the list of bots that walk straight at the player
        // rather than use the navmesh.
        Assert.Equal(3, bm.BotsInvalid.Count);   // the player is up on the hill, off the navmesh
        Transform a = bm.BotsInvalid[0], c = bm.BotsInvalid[1];
        // Two bosses are placed 0.5 apart; within 0.1 s they are pushed further apart than one
        // boss's scale.
        a.position = new Vector3(100f, 0f, 100f);
        c.position = new Vector3(100.5f, 0f, 100f);
        Host.Run(0.1f);
        Assert.True(Vector3.Distance(a.position, c.position) > a.localScale.x);   // pushed out of each other

        // A live character owned by the second client, so the local player is not the last one
        // alive when the wave ends.
        var mate = new GameObject("Bob's player");
        mate.AddComponent<PhotonView>().ownerId = bob.ID;
        mate.AddComponent<CharacterHealth>();
        mate.AddComponent<CharacterMotor>();
        // A 1000-damage hit kills the local player; 3001 is passed as the shooter.
        Me.GetComponent<PhotonView>().RPC("OnHitPhoton", PhotonTargets.All, Vector3.zero, 1000f, 3001);
        Host.Run(3f);
        Assert.False(Me.IsAlive);
        foreach (var b in bm.Bots.ToArray()) OwnersKill(b);
        // Killing every bot ends the wave, and the dead player comes back at one of the
        // IngameScript spawn points with the jump button shown again.
        RunUntil(() => Me && Me.IsAlive, 2f);   // the next wave, with a mate alive, brings the dead player back
        Assert.Contains(Me.transform.position, UnityEngine.Object.FindObjectOfType<IngameScript>().SpawnPoints);
        Assert.True(Get<GameObject>(IngameManager.instance, "JumpButton").activeSelf);   // to jump down again
        Assert.StartsWith("最初尸潮: 0:3", Line);
    }

    [Fact]
    public void ZombieComesBitesAndDiesToTheShooter()
    {
        var bm = Match(1);
        var hill = Me.transform.position;
        // At 1000 up no spawn point can reach the navmesh, so for 31 seconds nothing spawns; back
        // on the hill, spawning resumes.
        Me.transform.position = Vector3.up * 1000f;   // no spawn point within reach of the navmesh
        Host.Run(31f);
        Assert.Empty(bm.Bots);
        Me.transform.position = hill;
        RunUntil(() => bm.Bots.Count > 0);
        var z = bm.Bots[0];
        var data = Data(z);
        Host.Frame();
        // One frame after spawning, the scale is between 0.5 and 0.9; by 1.5 s it has grown to 1.
        Assert.InRange(z.transform.localScale.x, 0.5f, 0.9f);   // grows in from half size
        Assert.Equal(65f, z.Health);
        Assert.Equal((float)(int)data[2], z.GetComponent<Animator>().GetFloat("Anim"));
        var agent = z.GetComponent<NavMeshAgent>();
        Assert.Equal((float)data[6], agent.speed);

        // With no path up the hill the NavMeshAgent is off and the zombie is in BotsInvalid. In
        // the next half second it must get more than 1 closer and climb more than 1.
        Host.Run(1.5f);   // no path up to the player on the hill: the straight walk, climbing
        Assert.Equal(1f, z.transform.localScale.x, 2);
        Assert.Contains(z.transform, bm.BotsInvalid);
        Assert.False(agent.enabled);
        float d = Dist(z), y = z.transform.position.y;
        Host.Run(0.5f);
        Assert.True(Dist(z) < d - 1f && z.transform.position.y > y + 1f);

        IngameManager.instance.JumpBtnPress();
        // After the jump the player is on the navmesh, so the zombie leaves BotsInvalid and its
        // agent comes back on.
        RunUntil(() => !bm.BotsInvalid.Contains(z.transform) && Dist(z) < 39f);
        Host.Run(0.2f);
        Assert.True(agent.enabled);   // a path to the player, who is on the navmesh now
        var audio = z.GetComponent<AudioSource>();
        Assert.StartsWith("ZombieGrowl", audio.clip.name);
        RunUntil(() => Attacking(z));
        Assert.True(Dist(z) < 1.2f);
        Assert.StartsWith("ZombieAttack", audio.clip.name);
        z.SendMessage("Attack");
        var health = Me.GetComponent<CharacterHealth>();
        // A bite takes 12 from 100, and the killerID set on the player is the zombie's slot 1.
        Assert.Equal(88f, health.Health);
        Assert.Equal((int)data[1], health.killerID);

        // Each local hit shows its damage as a HUD text, here "30".
        Shoot(z, 30f);
        Assert.Contains(GuiManager.instance.GetComponentsInChildren<Text>(), t => t.text == "30");
        Shoot(z, 40f);
        // 30 + 40 = 70 passes the 65 health. The third shot must not buffer a second OnDeadPhoton,
        // which the Single assert checks.
        Shoot(z, 40f);   // a second killing shot kills it no more
        Assert.Single(PhotonNetwork.BufferedRpcs, r => r.Method == "OnDeadPhoton");
        Assert.DoesNotContain(z, bm.Bots);
        Assert.True(z.GetComponent<Animator>().GetBool("Death"));
        Assert.StartsWith("ZombieDeath", audio.clip.name);
        var push = z.GetComponent<Rigidbody>().Forces.Single().force;
        // The single force on the body has a positive dot product with the direction from the
        // player, so the corpse is thrown away from the killer.
        Assert.True(Vector3.Dot(push, z.transform.position - Me.transform.position) > 0f);   // away from the killer
        Assert.Equal(1, Kills);
        Assert.Equal(1, Me.Potions);
        // 3.6 s after death the zombie is destroyed and the FX_Steam(Clone) effect is in the
        // scene.
        Host.Run(3.6f);
        Assert.True(z == null);
        Assert.NotNull(GameObject.Find("FX_Steam(Clone)"));
    }

    [Fact]
    public void ZombieHandedToAnotherClientIsMovedAndKilledThere()
    {
        Make<PlayerNetwork>();
        PhotonNetwork.ConnectUsingSettings("1");
        PhotonNetwork.CreateRoom("Z");
        var bob = Host.AddPhotonPlayer("Bob");
        var bm = Match(1, 11);
        RunUntil(() => bm.Bots.Count > 0);
        var z = bm.Bots[0];
        var view = z.GetComponent<PhotonView>();
        // A second-client player 10 up sits off the navmesh and is nearer than the local one, so
        // the zombie's view passes to that client.
        PhotonNetwork.Instantiate("Player0", z.transform.position + new Vector3(3f, 10f, 0f), Quaternion.identity, 0).GetPhotonView().ownerId = bob.ID;
        RunUntil(() => !view.isMine, 2f);   // Bob's player, off the navmesh, is the nearest
        Host.Frame();
        var at = z.transform.position;
        Host.Run(0.5f);
        // Once the view isn't ours, this client no longer moves the zombie or keeps it in
        // BotsInvalid.
        Assert.Equal(at, z.transform.position);   // Bob's client walks it now
        Assert.False(bm.BotsInvalid.Contains(z.transform));
        Shoot(z, 1000f);
        // A deadly hit on a zombie owned elsewhere neither buffers OnDeadPhoton nor plays Death
        // here.
        Assert.DoesNotContain(PhotonNetwork.BufferedRpcs, r => r.Method == "OnDeadPhoton");   // the owner sends the death
        Assert.False(z.GetComponent<Animator>().GetBool("Death"));
        view.RPC("OnDeadPhoton", PhotonTargets.AllBuffered, Vector3.zero, 1);
        Host.Run(4f);
        // Four seconds after the owner's death RPC the object still exists: only the owning client
        // removes it.
        Assert.True(z);   // Bob's client destroys it, not this one
    }

    [Fact]
    public void BossIsBigSlowOnFireAndOnlyItsShooterSeesTheHits()
    {
        var bm = Match(2);
        ClearWave(bm);
        // At difficulty 2 the boss fight brings two bosses, one fewer than at difficulty 3.
        RunUntil(() => bm.Bots.Count == 2, 1f);
        var boss = bm.Bots[0];
        Host.Run(1.2f);
        Assert.Equal(3f, boss.transform.localScale.x, 2);
        var animator = boss.GetComponent<Animator>();
        Assert.Equal(1f / 2f, animator.speed, 3);
        Assert.Equal(1, animator.GetBoneTransform(HumanBodyBones.Spine).childCount);   // the fire
        // The LOD distance scales with the boss: 4000 times its scale of 3.
        Assert.Equal(4000f * 3f, boss.GetComponentInChildren<LodScript>().distances[0], 1);
        Assert.Equal(470f, boss.MaxHealth);

        var bar = Get<Image>(GuiManager.instance, "TreeHealth");
        // A shot from shooter 2 does damage but shows no number and no health bar on this HUD.
        Shoot(boss, 100f, 2);   // another player's shot
        Assert.Empty(GuiManager.instance.GetComponentsInChildren<Text>());
        Assert.False(bar.gameObject.activeSelf);
        Shoot(boss, 135f);
        Assert.Equal("135", GuiManager.instance.GetComponentInChildren<Text>().text);
        Assert.True(bar.gameObject.activeSelf);
        // The bar shows remaining health: (470 - 100 - 135) / 470 = 235 / 470 = 0.5.
        Assert.Equal(0.5f, bar.fillAmount, 3);
        int kills = Kills, potions = Me.Potions;
        // A kill by another shooter sets Death but adds neither a kill nor a potion here.
        Shoot(boss, 1000f, 2);   // the other player's kill
        Assert.True(animator.GetBool("Death"));
        Assert.Equal(kills, Kills);
        Assert.Equal(potions, Me.Potions);
    }

    private static EndScreenGui DieAfterKills(int difficulty, int kills)
    {
        var bm = Match(difficulty);
        IngameManager.instance.JumpBtnPress();
        // The zombies are killed one at a time, each as soon as a living one exists, so the kill
        // count is exact.
        for (int k = 0; k < kills; k++)
        {
            RunUntil(() => bm.Bots.Any(b => b.MaxHealth > 0));
            Shoot(bm.Bots.First(b => b.MaxHealth > 0), 1000f);
        }
        // Zombies bite until the player dies; 2.1 s later the end screen is up.
        RunUntil(() => { Bite(); return !Me.IsAlive; });
        Host.Run(2.1f);
        return UnityEngine.Object.FindObjectOfType<EndScreenGui>();
    }

    private static string[] EndLines(EndScreenGui end)
    {
        // Child 1 of the end screen holds two texts: the difficulty and this run's kills, then the
        // stored record.
        var t = end.transform.GetChild(1);
        Assert.True(t.gameObject.activeSelf);
        return new[] { t.GetChild(0).GetComponent<Text>().text, t.GetChild(1).GetComponent<Text>().text };
    }

    [Fact]
    public void InfectionEndShowsTheDifficultysRecordAndPays()
    {
        SaveSystem.SetInt("infectonR1", 4);
        SaveSystem.SetInt("wam", 100);
        SaveSystem.SetInt("wax", 50);
        var end = DieAfterKills(1, 10);
        // A run of 10 beats the stored 4, so the congratulation line is shown and infectonR1
        // becomes 10. infectonR is followed by the difficulty.
        Assert.Equal(new[] { "难度水平: 容易\n祝贺 10 击败了!\n", "4 击败了!" }, EndLines(end));
        Assert.Equal(10, SaveSystem.GetInt("infectonR1"));
        // 10 kills at 0.18 each is 1.8, which rounds to 2, so 100 becomes 102; wax rises from 50
        // to 59.
        Assert.Equal(102, SaveSystem.GetInt("wam"));   // 10 x 0.18 = 1.8
        Assert.Equal(59, SaveSystem.GetInt("wax"));
    }

    [Fact]
    public void UnbeatenRecordStaysAndSmallPayRounds()
    {
        SaveSystem.SetInt("infectonR4", 20);
        var end = DieAfterKills(4, 1);
        // One kill at difficulty 4 leaves the record of 20 unchanged, and the line has no
        // congratulation.
        Assert.Equal(new[] { "难度水平: 专家\n1 击败了!\n", "20 击败!" }, EndLines(end));
        Assert.Equal(20, SaveSystem.GetInt("infectonR4"));
        // 1 x 0.27 = 0.27 rounds to 0, while wax still gains 1.
        Assert.Equal(0, SaveSystem.GetInt("wam"));   // 1 x 0.27
        Assert.Equal(1, SaveSystem.GetInt("wax"));
    }
}
