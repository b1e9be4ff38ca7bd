/*
 * Plays match endings and in-match HUD features through the simulated host and checks what the
 * player sees and saves. The Online helper fills a room before the match loads, Remote adds other
 * clients' characters, and Kill sends the deadly hit RPC. The tests cover the rank and pay on
 * death, kill-cam cycling, winning as the last one left, offline ranking among AI with respawn,
 * the emote picker, the vehicle prompt, camera and footsteps, and the train loop timed by the
 * server clock. Components built here are assembled on inactive objects and switched on only after
 * their fields are set.
 */
using System.Linq;
using CoverShooter;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Xunit;

public class MatchEndTests : TestBase
{
    /// <summary>An online match (mode 5) of "Me" with the others, who are in the room from the lobby.</summary>
    private static IngameManager Online(params string[] others)
    {
        Make<PlayerNetwork>();
        PhotonNetwork.ConnectUsingSettings("1");
        PhotonNetwork.CreateRoom("R");
        PhotonNetwork.playerName = "Me";
        // The others join before Match loads the scene, so the match starts with them in the room,
        // as it would from the lobby.
        foreach (var n in others) Host.AddPhotonPlayer(n);
        return Match(5);
    }

    /// <summary>Another player's character, as its owner's client spawns it.</summary>
    private static CharacterMotor Remote(int owner)
    {
        // Each owner gets its own x offset, owner * 10, so the characters don't overlap; the extra
        // frame lets the new character register.
        var g = PhotonNetwork.Instantiate("Player0", new Vector3(owner * 10f, 0f, 100f), Quaternion.identity, 0);
        g.GetPhotonView().ownerId = owner;
        Host.Frame();
        return g.GetComponent<CharacterMotor>();
    }

    /// <summary>A deadly hit as the attacker's gun sends it.</summary>
    private static void Kill(CharacterMotor m, int attacker)
    {
        m.photonView.RPC("OnHitPhoton", PhotonTargets.All, Vector3.zero, 1000f, attacker);
    }

    /// <summary>An object of the match canvas, active or not.</summary>
    private static GameObject Hud(string name)
    {
        // This enumerates the transforms under the canvas, which include inactive children, so
        // hidden HUD objects are found too.
        return GuiManager.instance.transform.parent.Cast<Transform>().First(t => t.name == name).gameObject;
    }

    private static string EndLine(int text, int line)
    {
        return Hud("EndScreen").transform.GetChild(text).GetChild(line).GetComponent<Text>().text;
    }

    private static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }

    private static string HudText(string name) { return Hud(name).GetComponent<Text>().text; }

    /// <summary>The emote picker as its HUD button opens it: slots named 0 to 9 (image, button, name), then the page text.</summary>
    private static EmojisScript OpenPicker()
    {
        var go = new GameObject("Emojis");
        // The object stays inactive until Scenes.Set has filled the picker's fields, so its
        // startup code sees them.
        go.SetActive(false);
        var images = new Image[10];
        var names = new Text[10];
        for (int i = 0; i < 10; i++)
        {
            images[i] = new GameObject(i.ToString(), typeof(Image), typeof(Button)).GetComponent<Image>();
            images[i].transform.SetParent(go.transform);
            names[i] = new GameObject("Name", typeof(Text)).GetComponent<Text>();
            names[i].transform.SetParent(images[i].transform);
        }
        // StateNum is added after the ten slots, which makes it child 10, the one Page reads.
        var page = new GameObject("StateNum", typeof(Text));
        page.transform.SetParent(go.transform);
        var picker = Scenes.Set(go.AddComponent<EmojisScript>(), "emojitems", Resources.Load<Emojitems>("Emojitems"),
            "images", images, "names", names, "StateNum", page.GetComponent<Text>());
        go.SetActive(true);
        Host.Frame();
        return picker;
    }

    private static string Page(EmojisScript p) { return p.transform.GetChild(10).GetComponent<Text>().text; }

    private static Transform Slot(EmojisScript p, int i) { return p.transform.GetChild(i); }

    [Fact]
    public void EmotePickerPagesNamesLocksAndSendsTheEmote()
    {
        var im = Match(1);
        SaveSystem.SetInt("emoji1", 1);
        var picker = OpenPicker();
        // Page 1 of 5 opens with the first emote in slot 0, and the crosshair is off while the
        // picker is open.
        Assert.Equal("1/5", Page(picker));
        Assert.Equal("蠕动", Slot(picker, 0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("E_Worm", Slot(picker, 0).GetComponent<Image>().sprite.name);
        Assert.False(im.Camera.IsCrosshairEnabled);

        // Prev wraps from page 1 to page 5, which fills only slots 0 to 7: 4 x 10 + 8 = 48 emotes.
        // GetSprite(48) returns null.
        picker.Prev();
        Assert.Equal("5/5", Page(picker));
        Assert.True(Slot(picker, 7).gameObject.activeSelf);
        Assert.False(Slot(picker, 8).gameObject.activeSelf);
        // Three Next calls go 5 to 1, 2 and 3.
        picker.Next();
        picker.Next();
        picker.Next();
        Assert.Equal("3/5", Page(picker));
        Assert.True(Slot(picker, 3).GetComponent<Button>().interactable);
        Assert.False(Slot(picker, 4).GetComponent<Button>().interactable);

        // Slot 3 on page 3 picks emote (3 - 1) * 10 + 3 = 23. Pressing it closes the picker and
        // turns the crosshair back on.
        picker.PressButton(Slot(picker, 3));
        Host.Frame();
        Assert.Equal(23, CharacterMotor.myPlayer.Emoji);
        Assert.False(picker);
        Assert.True(im.Camera.IsCrosshairEnabled);
        // Reopening shows the last page viewed, and PressDestroy closes the picker without
        // changing the emote.
        picker = OpenPicker();
        Assert.Equal("3/5", Page(picker));
        picker.PressDestroy();
        Host.Frame();
        Assert.Equal(23, CharacterMotor.myPlayer.Emoji);
        Assert.Null(Resources.Load<Emojitems>("Emojitems").GetSprite(48));
    }

    [Fact]
    public void DeathShowsTheRankThenTheKillCamFollowsTheKiller()
    {
        var im = Online("Bob", "Cid", "(4)Dan", "Eve");
        var bob = Remote(2);
        var cid = Remote(3);
        // playerList[3] is "(4)Dan": the leave notice shows it without the "(4)" prefix, and the
        // player counter drops to 4.
        Host.RemovePhotonPlayer(PhotonNetwork.playerList[3]);
        Assert.Equal("Dan 断开", EventDisp.instance.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("4", Object.FindObjectOfType<PlayerCounterGui>().transform.GetChild(0).GetComponent<Text>().text);

        Host.Run(60f);
        KillCounterGui.Add();
        // One kill, then death to player 2. With four players left, the end screen shows rank #4
        // and that one kill.
        Kill(CharacterMotor.myPlayer, 2);
        Host.Run(2.1f);
        Assert.True(Hud("EndScreen").activeSelf);
        Assert.Equal("#4", EndLine(3, 0));
        Assert.Equal("1 击败!", EndLine(3, 1));
        Assert.Equal(2 + 3, SaveSystem.GetInt("wam"));   // places 2 to 4 pay 3
        Assert.Equal(50, SaveSystem.GetInt("wax"));

        // 2.5 s later the kill cam follows the killer and the health HUD shows the killer's
        // health.
        Host.Run(2.5f);
        Assert.Equal("Bob", HudText("KillCamDisp"));
        Assert.Same(bob, im.Camera.Target);
        Assert.Same(bob.GetComponent<CharacterHealth>(), HealthGui.characterHealth);
        // Next and Prev cycle through the two living remote characters and wrap around.
        im.NextCam();
        Assert.Same(cid, im.Camera.Target);
        im.NextCam();
        Assert.Equal("Bob", HudText("KillCamDisp"));
        im.PrevCam();
        Assert.Same(cid, im.Camera.Target);

        // When the watched or listed character dies, the camera settles on the remaining live one
        // within 3 s.
        Kill(cid, 2);
        Host.Run(3f);
        Assert.Same(bob, im.Camera.Target);
        im.GetComponent<PhotonView>().RPC("ShowWinner", PhotonTargets.All, "Bob");
        Assert.Equal("Bob", HudText("WinnerText"));
        im.KillCamOff();
        Assert.False(Hud("KillCamDisp").activeSelf);
        Assert.False(im.Camera.isKillCam);
        var eve = Remote(5);
        // With no one watched after KillCamOff, PrevCam starts from the end of the list and picks
        // the newest character.
        im.PrevCam();   // with no one watched, from the last
        Assert.Same(eve, im.Camera.Target);
    }

    [Fact]
    public void LastOneInTheRoomWinsAfterFiveLonelySeconds()
    {
        var im = Online("Bob");
        Host.RemovePhotonPlayer(PhotonNetwork.playerList[1]);
        // At 3.5 s alone there is no death time for ID 1 and no win; by 6.5 s the end screen shows
        // the win panel, child 2.
        Host.Run(3.5f);
        Assert.False(im.DeathTimes.ContainsKey(1));
        Host.Run(3f);
        Assert.True(Hud("EndScreen").activeSelf);
        Assert.True(Hud("EndScreen").transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(1, SaveSystem.GetInt("multirecord"));
        Assert.Equal(5, SaveSystem.GetInt("wam"));
        Assert.NotNull(GameObject.Find("WinGong(Clone)"));
        // The win is broadcast as a buffered ShowWinner naming the local player.
        Assert.Contains(PhotonNetwork.BufferedRpcs, r => r.Method == "ShowWinner" && (string)r.Args[0] == "Me");
        Host.Run(3f);
        Assert.False(Hud("KillCamDisp").activeSelf);
    }

    [Fact]
    public void OfflineRanksAmongTheAiShowsALateWinnerAndRespawnWins()
    {
        var im = Match(1);
        var ai = Object.FindObjectOfType<SpawnEnemies>().enemiesCM.ToList();
        // Five AI die to the local player, and three kills are added on the counter before the
        // sixth AI kills the player.
        for (int i = 0; i < 5; i++) Kill(ai[i], 1);
        KillCounterGui.Add(); KillCounterGui.Add(); KillCounterGui.Add();
        Host.Frame();
        Kill(CharacterMotor.myPlayer, ai[5].GetMyID());
        Host.Run(2.1f);
        // Rank #3 pays 1 wam and 30 wax.
        Assert.Equal("#3", EndLine(3, 0));
        Assert.Equal(1, SaveSystem.GetInt("wam"));
        Assert.Equal(30, SaveSystem.GetInt("wax"));
        // The winner arrives before the kill cam starts and stays hidden; once the kill cam shows
        // the killer's name, WinnerText appears.
        im.GetComponent<PhotonView>().RPC("ShowWinner", PhotonTargets.All, "Bot");
        Assert.False(Hud("WinnerText").activeSelf);
        Host.Run(2.5f);
        Assert.Equal(ai[5].PlayerName, HudText("KillCamDisp"));
        Assert.Equal("Bot", HudText("WinnerText"));

        var dead = CharacterMotor.myPlayer;
        // Respawn makes a new living player, hides the end screen, brings back the menu and reset
        // buttons and resets the kill counter to 0.
        im.Respawn(Vector3.zero);
        Host.Run(1f);
        Assert.True(CharacterMotor.myPlayer && CharacterMotor.myPlayer != dead && CharacterMotor.myPlayer.IsAlive);
        Assert.False(Hud("EndScreen").activeSelf);
        Assert.True(Hud("MenuButton").activeSelf && Hud("ResetButton").activeSelf);
        Assert.Equal("0", Object.FindObjectOfType<KillCounterGui>().transform.GetChild(2).GetComponent<Text>().text);
        // Killing the last two AI wins the offline match, and offlinerecord is set to 1.
        Kill(ai[5], 1);
        Kill(ai[6], 1);
        Host.Run(2.1f);
        Assert.True(Hud("EndScreen").transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(1, SaveSystem.GetInt("offlinerecord"));
    }

    [Fact]
    public void VehiclePromptCameraSceneryAndFootsteps()
    {
        var im = Match(1);
        var car = new GameObject("Car");
        // The car is built while inactive, so its components start with view ID 900 and the
        // footstep fields already set.
        car.SetActive(false);
        car.AddComponent<PhotonView>().viewID = 900;
        var controller = car.AddComponent<MSVehicleControllerFree>();
        var sync = car.AddComponent<SynchronizeVehicle>();
        var enter = new GameObject("Enter");
        enter.transform.SetParent(car.transform);
        enter.AddComponent<VehicleEnter>();
        var body = new GameObject("Body", typeof(VehicleCharacterCollider));
        body.transform.SetParent(car.transform);
        var foot = Scenes.Set(car.AddComponent<FootStep>(), "synchronizeVehicle", sync, "FootTrans", new[] { body.transform });
        var pool = Object.FindObjectOfType<Pool>();
        car.SetActive(true);
        car.transform.position = new Vector3(100f, 0f, 100f);

        var me = CharacterMotor.myPlayer;
        me.transform.position = new Vector3(101.5f, 0f, 100f);
        // The enter button shows within 1.5 of the car, is gone at 3, and disappears when the
        // Enter object is disabled, without waiting a frame.
        Host.Run(0.4f);
        Assert.True(Hud("EnterButton").activeSelf);
        Assert.Same(controller, VehicleEnter.EnterableVehicle);
        me.transform.position = new Vector3(103f, 0f, 100f);
        Host.Run(0.4f);
        Assert.False(Hud("EnterButton").activeSelf);
        me.transform.position = new Vector3(101f, 0f, 100f);
        Host.Run(0.4f);
        enter.SetActive(false);
        Assert.False(Hud("EnterButton").activeSelf);
        enter.SetActive(true);
        Host.Run(0.4f);
        Assert.True(Hud("EnterButton").activeSelf);

        me.VehicleID = 900;
        // With VehicleID 900 the AutoCam targets the car and the player camera hangs under its
        // first child at (0, 0, -4), disabled, while MSSceneControllerFree drives the view.
        im.VehicleCamera();
        var autoCam = Object.FindObjectOfType<AutoCam>();
        Assert.Same(car.transform, autoCam.Target);
        Assert.Same(autoCam.transform.GetChild(0), im.Camera.transform.parent);
        Host.Run(0.2f);
        Assert.Equal(new Vector3(0f, 0f, -4f), im.Camera.transform.localPosition);
        Assert.True(im.GetComponent<MSSceneControllerFree>().enabled && !im.Camera.enabled);

        // A footstep takes a FootStep effect from the pool and places it at the body's foot
        // transform.
        foot.SendMessage("OnFootStep", 0);
        var dust = pool.transform.GetChild(0);
        Assert.Equal("FootStep(Clone)", dust.name);
        Assert.Equal(body.transform.position, dust.position);
        var ai = Object.FindObjectOfType<SpawnEnemies>().enemiesCM[0];
        // Touching an AI collider keeps the player in the car, while a plain box collider sets
        // VehicleID to -1.
        body.SendMessage("OnTriggerEnter", ai.GetComponent<Collider>());
        Assert.Equal(900, me.VehicleID);
        body.SendMessage("OnTriggerEnter", new GameObject("Rock", typeof(BoxCollider)).GetComponent<Collider>());
        Assert.Equal(-1, me.VehicleID);
        me.VehicleID = -1;
        ai.VehicleID = 900;
        // With an AI driving, 2.1 s later the dust has gone back inactive and a footstep adds no
        // new pool child.
        Host.Run(2.1f);
        foot.SendMessage("OnFootStep", 0);
        Assert.False(dust.gameObject.activeSelf);
        Assert.Equal(1, pool.transform.childCount);

        // PlayerCamera unparents and re-enables the player camera and turns off the vehicle view.
        im.PlayerCamera();
        Assert.Null(im.Camera.transform.parent);
        Assert.True(im.Camera.enabled && !autoCam.gameObject.activeSelf && !im.GetComponent<MSSceneControllerFree>().enabled);
    }

    [Fact]
    public void TrainRunsTheLoopOnTheServerClock()
    {
        Match(1);
        var go = new GameObject("Train");
        go.SetActive(false);
        // The loop is 300 + 500 + 400 = 1200 long, the middle leg being the hypotenuse of 300 and
        // 400.
        var points = new[] { Vector3.zero, new Vector3(300f, 0f, 0f), new Vector3(0f, 0f, 400f) }
            .Select(p => { var t = new GameObject("WayPoint").transform; t.position = p; return t; }).ToArray();
        var cars = new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 100f) }
            .Select(p => { var t = new GameObject("Car").transform; t.position = p; return t; }).ToArray();
        var loop = Scenes.Set(go.AddComponent<TrainManager>(), "WayPoint", points);
        var wheel = new GameObject("Wheel").transform;
        wheel.localRotation = Quaternion.Euler(-90f, 0f, 0f);
        // The cars start 100 apart, and the wheel starts tilted -90 about x, so any spin added
        // must keep that tilt.
        Scenes.Set(go.AddComponent<TrainScript>(), "trainManager", loop, "trains", cars, "bdists", new[] { 10f, 10f }, "Wheels", new[] { wheel });
        var start = IngameManager.instance.StartTime;
        // The lead car runs 1200 units every 20 s of server time since the match start, wrapping
        // with % 1.
        System.Func<float> lead = () => (PhotonNetwork.ServerTimestamp - start) / 1000f / 20f % 1f * 1200f;
        go.SetActive(true);
        Host.Frame();
        Assert.Equal(1200f, loop.allDistance);
        // At 600 the path is 300 into the 500 leg: (300, 0, 0) + 0.6 x (-300, 0, 400) = (120, 0,
        // 240).
        Assert.True(Near(new Vector3(120f, 0f, 240f), loop.GetPoint(600f)));
        // The trailing car is 100 behind the lead. Adding 1200 keeps the argument positive in the
        // first seconds.
        Assert.True(Near(loop.GetPoint(lead() - 100f + 1200f), cars[1].position));

        // Runs to 30 s of server time: 30 / 20 = 1.5, which wraps to 0.5, or 600 along the loop.
        Host.Run(30f - (PhotonNetwork.ServerTimestamp - start) / 1000f);
        Assert.Equal(600f, lead(), 1f);
        Assert.True(Near(loop.GetPoint(lead()), cars[0].position));
        // On the second leg the heading is (-300, 0, 400) / 500 = (-0.6, 0, 0.8).
        Assert.True(Near(new Vector3(-0.6f, 0f, 0.8f), cars[0].forward));
        Assert.True(Near(loop.GetPoint(lead() - 100f), cars[1].position));
        var turned = Quaternion.Euler(-90f, 0f, 0f) * Quaternion.Euler(0f, 0f, (PhotonNetwork.ServerTimestamp - start) / 1000f * 2f);
        // The absolute dot product is used because q and -q are the same rotation.
        Assert.True(Mathf.Abs(Quaternion.Dot(turned, wheel.localRotation)) > 0.9999f);   // 2 degrees a second of the clock
    }
}
