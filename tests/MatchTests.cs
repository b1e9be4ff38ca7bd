/*
 * Drives the match scene through simulated time: each test loads it in a game mode with Load,
 * advances the clock with Host.Run or Host.Frame, then reads results from IngameManager, the
 * spawned CharacterMotors and the HUD components, often through the private-field reader Get.
 * Static state is shared within a test, including CharacterMotor.myPlayer, the Photon room
 * properties and IngameManager's storm values, so every assertion depends on how far the clock has
 * already run. A test that loads a second time calls Host.Reset first. Jumped, Slot and Pickup
 * build the setups that several tests share.
 */
using System.Collections.Generic;
using System.Linq;
using CoverShooter;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : TestBase
{
    /// <summary>The match scene in a mode, as Play loads it; its first frame run (Awake, Start).</summary>
    private static IngameManager Load(int mode) => Match(mode, 1f / 60f);

    /// <summary>
    /// Passes when the straight-line distance is under eps, which absorbs float error from
    /// trigonometry and movement; the failure message prints both vectors.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual, float eps = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < eps, expected + " != " + actual);

    [Fact]
    public void MatchStartSpawnsPlayerAndArmedAi()
    {
        SaveSystem.SetInt("Character", 1); SaveSystem.SetInt("Hat1", 3); SaveSystem.SetInt("Skin1", 2);
        var im = Load(1);
        Assert.Equal(new float[] { 0, 500, 0, 500 }, im.MapBounds);
        // Unity's bool conversion is false for a missing or destroyed object, so this expects no
        // MapBound once the scene has loaded.
        Assert.False(Get<Transform>(im, "MapBound"));
        Assert.Equal("fde", PhotonNetwork.room.Name);

        // The shuffle replayed from the seed (the scene's ring of 8): a random start, then the first unused slot forward.
        Random.InitState(im.RandomNum);
        var order = new List<int>();
        // Range(0, 8) yields 0 to 7, and a taken value walks forward modulo 8, so each slot is
        // used exactly once; for example, if 3 is drawn while 3 and 4 are taken, the result is 5.
        for (int i = 0; i < 8; i++) { int r = Random.Range(0, 8); while (order.Contains(r)) r = (r + 1) % 8; order.Add(r); }
        var sp = im.GetComponent<IngameScript>().SpawnPoints;
        // Slot k lies at angle k·45° on a radius of 180 around (250, 40, 250), so slot 0 is (430,
        // 40, 250) and slot 2 is (250, 40, 430).
        for (int i = 0; i < 8; i++) Near(new Vector3(250f + 180f * Mathf.Cos(order[i] * Mathf.PI / 4), 40f, 250f + 180f * Mathf.Sin(order[i] * Mathf.PI / 4)), sp[i]);

        var jump = Get<GameObject>(im, "JumpButton");
        // No player exists after 0.1 s but one does by 0.25 s, which brackets the spawn delay.
        Host.Run(0.1f);
        Assert.False(CharacterMotor.myPlayer);
        Host.Run(0.15f);
        var me = CharacterMotor.myPlayer;
        Assert.Equal("Player1(Clone)", me.name);
        Near(sp[PhotonNetwork.player.ID % 8], me.transform.position);
        // (-x, 0, -z) of the spawn point, normalized, is the flat direction from that point toward
        // the world origin.
        Near(new Vector3(-sp[1].x, 0f, -sp[1].z).normalized, me.transform.forward);
        var skin = me.GetComponent<SkinManager>();
        var hats = Get<GameObject[]>(skin, "Hats");
        // Exactly one of the eight hats is active, and it is index 3, matching the saved Hat1.
        Assert.Equal(new[] { 3 }, Enumerable.Range(0, 8).Where(i => hats[i].activeSelf));
        Assert.Same(im.clothItems.CharacterSkins[1].skinDats[2].SkinMaterial, Get<SkinnedMeshRenderer>(skin, "renderer").sharedMaterial);
        Assert.True(jump.activeSelf);
        Assert.False(im.ShowWhenJump[0].activeSelf);

        // The AI, on every other point, hold a weapon from WeaponItems and wear a skin of their character.
        var ai = im.CharacterMotors.Where(m => m.isAI).ToList();
        // Seven AI, one on each of the eight points except the player's.
        Assert.Equal(7, ai.Count);
        // Sorted x coordinates are compared, so which AI stands on which point is not checked.
        Assert.Equal(Enumerable.Range(0, 8).Where(i => i != 1).Select(i => sp[i].x).OrderBy(x => x), ai.Select(m => m.transform.position.x).OrderBy(x => x));
        foreach (var m in ai)
        {
            Assert.Equal(1, m.CurrentWeapon);
            Assert.Equal(IngameScript.weaponItems.Items[m.Gun.weaponID].name, m.Weapons[0].Item.name);
            Assert.Contains(m.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial, im.clothItems.CharacterSkins[0].skinDats.Select(d => d.SkinMaterial));
        }

        // Pressing jump hides the button at once; after 1 s the player has fallen below the spawn
        // height of 40, and the jump HUD appears only after 3.5 s in total.
        im.JumpBtnPress();
        Assert.False(jump.activeSelf);
        Host.Run(1f);
        Assert.True(me.transform.position.y < 40f);
        Assert.False(im.ShowWhenJump[0].activeSelf);
        Host.Run(2.5f);
        Assert.True(im.ShowWhenJump[0].activeSelf);
    }

    [Fact]
    public void DebugModeLandsAtARandomPointAtOnce()
    {
        var im = Load(1);
        // Set after loading but before the spawn at about 0.25 s, so the spawn takes the debug
        // path.
        im.DebugMode = true;
        Host.Run(0.25f);
        var p = CharacterMotor.myPlayer.transform.position;
        // It lands on the ground at y 0, inside the bounds, outside the storm and within 100 of
        // the manager's position.
        Assert.Equal(0f, p.y);
        Assert.False(im.CheckBound(p) || IngameManager.isOnStorm(p));
        Assert.True(Vector3.Distance(p, im.transform.position) <= 100f);
        Assert.True(im.ShowWhenJump[0].activeSelf && !Get<GameObject>(im, "JumpButton").activeSelf);
    }

    [Fact]
    public void ModesDecideAiAndStorm()
    {
        var im = Load(0);
        var mini = Object.FindObjectOfType<MiniMapScript>();
        // One frame lets the minimap add one EnemyPoint marker per AI.
        Host.Frame();
        Assert.Equal(7, im.CharacterMotors.Count(m => m.isAI));
        Assert.Equal(7, mini.transform.GetComponentsInChildren<Image>().Count(i => i.name == "EnemyPoint(Clone)"));

        Host.Reset();
        im = Load(4);
        Host.Run(0.25f);
        Assert.True(CharacterMotor.myPlayer);
        Assert.DoesNotContain(im.CharacterMotors, m => m.isAI);
        // In mode 4 there is no storm cylinder and no timer, and battle royale is off.
        Assert.False(im.StormCylinder || im.TimeText || IngameManager.isBattleRoyale);
    }

    /// <summary>
    /// Counts the spawned WinGong clones by the name of their MeshFilter objects.
    /// </summary>
    private static int Gongs() => Object.FindObjectsOfType<MeshFilter>().Count(m => m.name == "WinGong(Clone)");

    [Fact]
    public void StormSteps()
    {
        var im = Load(1);
        var storm = im.StormCylinder;
        // At 52.5 s the storm is 0.77 × 500 = 385 across; at 105 s it is 0.66 × 500 = 330.
        Host.Run(52.5f);
        Assert.Equal(0.77f * 500f, IngameManager.CylinderSize, 1);
        Assert.Equal(-123.78f, storm.position.y, 2);
        Host.Run(52.5f);
        // 5:15 left after 105 s means mode 1 runs 420 s, 7:00 in all.
        Assert.Equal("5:15", im.TimeText.text);
        Assert.Equal(0.66f * 500f, storm.localScale.x, 1);
        Assert.Equal(1.22f, storm.position.y, 3);

        // The character in or out of the circle (radius 165 less RadiusFix around 250, 250) sets the storm image.
        var image = Get<GameObject>(im, "stromImage");
        // The scale of 330 is a diameter, so the radius is 165. (250, 50, 410) lies 160 from the
        // centre and is inside regardless of its height; (250, 0, 415) lies exactly 165 away and
        // is outside once RadiusFix is subtracted; (400, 0, 250) lies 150 away and is inside.
        foreach (var (p, outside) in new[] { (new Vector3(250f, 50f, 410f), false), (new Vector3(250f, 0f, 415f), true), (new Vector3(400f, 0f, 250f), false) })
        {
            Assert.Equal(outside, IngameManager.isOnStorm(p));
            IngameManager.StormImageState(IngameManager.isOnStorm(p));
            Assert.Equal(outside, image.activeSelf);
        }
        // The extra 10 lets the same edge point count as inside.
        Assert.False(IngameManager.isOnStorm(new Vector3(250f, 0f, 415f), 10f));

        // The master's start time arriving later moves the clock on (255 s, then 60 s more).
        var endRevival = GuiManager.instance.EndRevival;
        Assert.False(endRevival.activeSelf);
        // startTime is in milliseconds: moving it back 255 000 takes the 315 s left down to 60 s,
        // and the frame's own time shows it as 0:59. Reaching the final minute turns on EndRevival
        // and places one gong.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "startTime", im.StartTime - 255000 } });
        Host.Frame();
        Assert.Equal("0:59", im.TimeText.text);
        Assert.True(endRevival.activeSelf);
        Assert.Equal(1, Gongs());
        // Another 60 s ends the clock at 0:00 and shrinks the storm to 0, and the gong count stays
        // at 1, so the gong is placed only once.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "startTime", im.StartTime - 60000 } });
        Host.Frame();
        Assert.Equal("0:00", im.TimeText.text);
        Assert.Equal(0f, IngameManager.CylinderSize);
        Assert.Equal(1, Gongs());
    }

    [Fact]
    public void MatchLengthFromPrefOrRoom()
    {
        // The gametime pref gives 3:00 in mode 0; the room's GameTime of 10 then overrides it,
        // showing 9:59 after one frame has passed.
        PlayerPrefs.SetInt("gametime", 3);
        var im = Load(0);
        Assert.Equal("3:00", im.TimeText.text);
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "GameTime", 10 } });
        Host.Frame();
        Assert.Equal("9:59", im.TimeText.text);
    }

    [Fact]
    public void LootSpawnsOnceAfterThreeSeconds()
    {
        var im = Load(1);
        // The loot appears between 2.9 s and 3.1 s.
        Host.Run(2.9f);
        Assert.Empty(im.PickUpWeapons);
        Host.Run(0.2f);
        var loot = im.PickUpWeapons.Select(t => t.GetComponent<PickUpWeapon>()).ToList();
        // 70 pickups: 16 wood, 15 medkits and 39 weapons, with 30 of them placed on the
        // WeaponRandomPos points.
        Assert.Equal(70, loot.Count);
        var ring = Get<Vector3[]>(im, "WeaponRandomPos");
        Assert.Equal(30, loot.Select(w => w.transform.position).Intersect(ring).Count());
        Assert.Equal(16, loot.Count(w => w.name == "Wood2(Clone)" && w.weaponID == -1));
        Assert.Equal(15, loot.Count(w => w.name == "Medkit(Clone)"));
        var weapons = loot.Where(w => w.name != "Wood2(Clone)" && w.name != "Medkit(Clone)").ToList();
        Assert.Equal(39, weapons.Count);
        Assert.All(weapons, w => Assert.DoesNotContain(IngameScript.weaponItems.Items[w.weaponID].type, new[] { WeaponType.ChainSaw, WeaponType.Medkit }));
        // The count is unchanged 15 s later, so the loot spawns only once.
        Host.Run(15f);
        Assert.Equal(70, im.PickUpWeapons.Count);
    }

    /// <summary>
    /// Builds a bare PickUpWeapon, sets its weaponID field through Scenes.Set and places it at pos.
    /// </summary>
    private static void Pickup(Vector3 pos, int id) => Scenes.Set(new GameObject("Pickup").AddComponent<PickUpWeapon>(), "weaponID", id).transform.position = pos;

    [Fact]
    public void SwInTheRoomStopsLootAndSearchSkipsStormChainsawsAndEmpty()
    {
        var im = Load(1);
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "sw", true } });
        // The circle's radius is 220 less RadiusFix around 250, 250; the search starts at 40, 250.
        Pickup(new Vector3(60f, 0f, 250f), 12);
        // x 30 is 220 from the centre, on the edge once RadiusFix is subtracted; it is 10 from the
        // search start.
        Pickup(new Vector3(30f, 0f, 250f), 11);   // nearest, in the storm
        Pickup(new Vector3(52f, 0f, 250f), 73);   // a chainsaw
        Pickup(new Vector3(55f, 0f, 250f), -1);   // wood
        Host.Frame();
        var from = new Vector3(40f, 0f, 250f);
        // Of the four pickups only the one with ID 12, 20 away, is returned.
        Assert.Equal(new Vector3(60f, 0f, 250f), im.GetRandomWeaponPos(from, true));
        // The 11 lets the storm pickup 10 away count.
        Assert.Equal(new Vector3(30f, 0f, 250f), im.GetClosestWeapon(from, 11f).position);
        // With no extra argument nothing is found, though the chainsaw is 12 away and the wood 15.
        Assert.Null(im.GetClosestWeapon(from));
        // From 54.5 the wood, 0.5 away, is returned.
        Assert.Equal(new Vector3(55f, 0f, 250f), im.GetClosestWeapon(new Vector3(54.5f, 0f, 250f)).position);
        Host.Run(16f);
        Assert.Equal(4, im.PickUpWeapons.Count);
    }

    [Fact]
    public void RandomPointStaysInBoundsAndCircle()
    {
        var im = Load(1);
        Host.Frame();
        for (int i = 0; i < 50; i++)
        {
            Assert.True(im.RandomPoint(new Vector3(20f, 0f, 250f), 100f, out var p));
            Assert.False(im.CheckBound(p) || IngameManager.isOnStorm(p));
        }
        // The origin is about 354 from the centre at 250, 250, far outside the circle, so no point
        // is found and the out value is zero.
        Assert.False(im.RandomPoint(Vector3.zero, 100f, out var none));
        Assert.Equal(Vector3.zero, none);
        Assert.Equal(Vector3.zero, im.RandomPointOnStorm(Vector3.zero));

        var v = new Vector3(-5f, 3f, 520f);
        // x and z are clamped into 0 to 500 with y kept, and the call returns true because the
        // value changed: (-5, 3, 520) becomes (0, 3, 500). A second call finds nothing to change
        // and returns false.
        Assert.True(im.CheckBound(ref v));
        Assert.Equal(new Vector3(0f, 3f, 500f), v);
        Assert.False(im.CheckBound(ref v));
        Assert.True(im.CheckBound(new Vector3(501f, 0f, 10f)));
    }

    /// <summary>Mode 0, a Deagle, a chainsaw and an AK in slots 0 to 2: the player has jumped, the HUD shows.</summary>
    private static CharacterMotor Jumped(out Transform hud)
    {
        foreach (var (slot, id) in new[] { (0, 2), (1, 73), (2, 11) }) PlayerPrefs.SetInt("inventory" + slot, id);
        SaveSystem.SetInt("ChainS", 7);
        var im = Load(0);
        // The player spawns within 0.25 s; after the jump, 3.5 s passes before ShowWhenJump[0]
        // shows.
        Host.Run(0.25f);
        im.JumpBtnPress();
        Host.Run(3.5f);
        hud = im.ShowWhenJump[0].transform;
        return CharacterMotor.myPlayer;
    }

    private static Image Slot(int i, bool icon = false)
    {
        // Child i of the inventory GUI is slot i; when icon is true, the slot's first child holds
        // the icon Image.
        var slot = InventoryGui.instatiate.transform.GetChild(i);
        return (icon ? slot.GetChild(0) : slot).GetComponent<Image>();
    }

    [Fact]
    public void HudShowsThePlayersState()
    {
        var me = Jumped(out var hud);
        var items = IngameScript.weaponItems;
        Assert.Same(items.GetItemBG(2), Slot(0).sprite);
        Assert.Same(items.GetItemSprite(2), Slot(0, true).sprite);
        Assert.Same(items.GetItemSpritebyName("HandHeld_1"), Slot(1, true).sprite);
        // The empty slot 3 shows background 0 and hides its icon.
        Assert.Same(items.ItemBgs[0], Slot(3).sprite);
        Assert.False(Slot(3, true).gameObject.activeSelf);

        InventoryGui.instatiate.Press(0);
        // Pressing slot 0 sets CurrentWeapon to 1, one above the slot index.
        Assert.Equal(1, me.CurrentWeapon);
        Host.Run(0.2f);
        var ammo = hud.GetComponentInChildren<AmmoGui>();
        // The clip count is followed by a bar, and the total reserve is shown separately.
        Assert.Equal("12|", Get<Text>(ammo, "text").text);
        Assert.Equal("36", Get<Text>(ammo, "textAll").text);

        var health = me.GetComponent<CharacterHealth>();
        health.MaxHealth = 200f;
        health.SetHealth(150f);
        Host.Frame();
        var armor = hud.GetComponentInChildren<ArmorGui>();
        Assert.Equal(0.5f, Get<RectTransform>(armor, "Slider").GetComponent<Image>().fillAmount);
        Assert.Equal("50|100", Get<Text>(armor, "text").text);

        // Two adds and one removal leave 1, and Reset brings it back to 0.
        KillCounterGui.Add(); KillCounterGui.Add(); KillCounterGui.Del();
        var kills = Get<Text>(Object.FindObjectOfType<KillCounterGui>(), "text");
        Assert.Equal("1", kills.text);
        KillCounterGui.Reset();
        Assert.Equal("0", kills.text);

        EventDisp.instance.ShowEvent("A"); EventDisp.instance.ShowEvent("B");
        // The latest event is written to the first child, so "B" replaces "A".
        Assert.Equal("B", EventDisp.instance.transform.GetChild(0).GetComponent<Text>().text);

        var kd = IngameManager.instance.gameObject.AddComponent<KillAndDeathCounter>();
        // Kills and deaths are counted separately per ID: 2 kills and 1 death for 5.
        kd.SendKill(5); kd.SendKill(5); kd.SendDeath(5);
        Assert.Equal(2, kd.Kills[5]);
        Assert.Equal(1, kd.Death[5]);
    }

    [Fact]
    public void AmmoRedOnlyWhenEmptyAndHiddenWithoutAGun()
    {
        var me = Jumped(out var hud);
        var ammo = hud.GetComponentInChildren<AmmoGui>();
        var clip = Get<Text>(ammo, "text");
        InventoryGui.instatiate.Press(0);
        // An empty clip alone leaves the text white; it changes colour only once the reserve is
        // empty too.
        me.Gun.Clip = 0;
        Host.Run(0.2f);
        Assert.Equal(Color.white, clip.color);
        me.Gun.AllClip = 0;
        Host.Run(0.2f);
        Assert.NotEqual(Color.white, clip.color);
        // Slot 1 (the chainsaw) and the empty slot 3 hide the clip text; slot 2 (the AK) shows it.
        foreach (var (slot, shown) in new[] { (1, false), (2, true), (3, false) })
        {
            InventoryGui.instatiate.Press(slot);
            Host.Run(0.2f);
            Assert.Equal(shown, clip.gameObject.activeSelf);
        }
        InventoryGui.instatiate.Press(2);
        var health = me.GetComponent<CharacterHealth>();
        health.MaxHealth = 200f;
        health.SetHealth(80f);
        Host.Run(0.2f);
        Assert.Equal("0|100", Get<Text>(hud.GetComponentInChildren<ArmorGui>(), "text").text);
        // At zero health the clip text is hidden even with the AK still selected.
        health.SetHealth(0f);
        Host.Run(0.2f);
        Assert.False(clip.gameObject.activeSelf);

        foreach (var (count, icon) in new[] { (4, "HandHeld_0"), (10, "HandHeld_2") })
        {
            SaveSystem.SetInt("ChainS", count);
            // Refreshing with the chainsaw in slot 0 rereads ChainS, so its icon follows the saved
            // count.
            InventoryGui.instatiate.RefreshInventory(new[] { 73, -1, -1, -1, -1, -1 });
            Assert.Same(IngameScript.weaponItems.GetItemSpritebyName(icon), Slot(0, true).sprite);
        }
    }

    [Fact]
    public void MiniMapFollowsThePlayerAndOpensTheFullMap()
    {
        var me = Jumped(out var hud);
        // Centred on the player: the map at minus its position, enemies at theirs, a tenth of world units.
        var mini = Object.FindObjectOfType<MiniMapScript>();
        var p = me.transform.position;
        Near(Vector3.zero, Get<RectTransform>(mini, "Arrow").localPosition);
        // World x, z map to map x, y at a tenth of a unit, with the map offset by minus the
        // player's position so the arrow stays centred.
        Near(new Vector3(-p.x, -p.z, -p.y) * 0.1f, Get<RectTransform>(mini, "Map").localPosition);
        var markers = Get<List<Transform>>(mini, "enemyPoints");
        var e = mini.enemies[1].position - p;
        Near(new Vector3(e.x, e.z, e.y) * 0.1f, markers[1].localPosition);
        // 700 ahead is 70 on the map, which is held to the radius of 60.
        mini.enemies[0].position = p + new Vector3(0f, 0f, 700f);   // held at the radius, 60
        Host.Frame();
        Near(new Vector3(0f, 60f, 0f), markers[0].localPosition);

        var map = Get<RectTransform>(mini, "Map");
        var mask = map.parent;
        var off = Get<GameObject>(mini, "FullMapOff");
        // Opening the full map shows FullMapOff, turns off the crosshair and moves the map out of
        // its mask to the minimap's parent; markers and the arrow then sit at their world
        // positions times 0.1.
        mini.ShowMap();
        Host.Frame();
        Assert.True(off.activeSelf);
        Assert.False(IngameManager.instance.Camera.IsCrosshairEnabled);
        Assert.Same(mini.transform.parent, map.parent);
        Near(new Vector3(p.x, p.z + 700f, 0f) * 0.1f, markers[0].localPosition);
        Near(new Vector3(p.x, p.z, 0f) * 0.1f, Get<RectTransform>(mini, "Arrow").localPosition);
        // A second ShowMap reverses every step.
        mini.ShowMap();
        Assert.False(off.activeSelf);
        Assert.True(IngameManager.instance.Camera.IsCrosshairEnabled);
        Assert.Same(mask, map.parent);
    }
}
