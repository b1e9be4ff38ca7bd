/*
 * Runs the Menu scene the way a player would: StartMenu loads it and, for a new session, first
 * resets MenuScript's session statics. Tests then call MenuScript, MoneyPanelScript, WeaponDetails
 * and the popups and read the saved values back through SaveSystem and PlayerPrefs. Values saved
 * before StartMenu are what the menu's first-start, daily-reward and return-reward steps read, so
 * the setup has to happen in that order. Child finds named objects even when they are inactive.
 * Menu panels are toggled by name through ShowMenu.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuPanelTests : TestBase
{
    /// <summary>Starts the Menu scene as the player does; a new session clears MenuScript's session statics.</summary>
    private static MenuScript StartMenu(bool newSession = true)
    {
        if (newSession)
        {
            // Sets the private static firstStart through reflection and zeroes the screen size, so
            // each test meets the menu as on a first start.
            typeof(MenuScript).GetField("firstStart", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            MenuScript.ScreenW = MenuScript.ScreenH = 0;
            Scenes.Register();
        }
        SceneManager.LoadScene("Menu");
        Host.Frame();
        return Object.FindObjectOfType<MenuScript>();
    }

    // The object of that name under root, inactive ones too.
    private static GameObject Child(Component root, string name)
    {
        // Returns the first match in GetComponentsInChildren order and skips root itself.
        foreach (var t in root.GetComponentsInChildren<Transform>(true)) if (t.name == name && t != root.transform) return t.gameObject;
        return null;
    }

    [Fact]
    public void PanelsPopUpAndTutorial()
    {
        var menu = StartMenu();
        // Both alerts are on at a first start.
        Assert.True(menu.RewardAlert.activeSelf && menu.InstagramAlert.activeSelf);

        // ShowMenu turns on only the named panel, writes its title between bars and clears that
        // panel's alert: DailyReward clears RewardAlert, and Options clears InstagramAlert and
        // hides the logo.
        menu.ShowMenu("DailyReward");
        Assert.Equal("| Daily Reward |", menu.MenuName.text);
        Assert.True(Child(menu, "DailyReward").activeSelf);
        Assert.False(Child(menu, "Main").activeSelf);
        Assert.False(menu.RewardAlert.activeSelf);
        menu.ShowMenu("Options");
        Assert.False(menu.InstagramAlert.activeSelf);
        Assert.False(Get<GameObject>(menu, "logo").activeSelf);
        // No panel has this name, so every panel ends up hidden.
        menu.ShowMenu("Nothing");
        foreach (Transform panel in menu.transform) Assert.False(panel.gameObject.activeSelf);

        ErrorPopUp.Show("x");
        var popUp = Object.FindObjectOfType<ErrorPopUp>();
        Assert.Equal("x", popUp.GetComponentInChildren<Text>().text);
        // OK removes the popup by the next frame.
        popUp.PressOk();
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<ErrorPopUp>());

        // The tutorial picks its tip by the saved Mode: mode 2 shows "Tip 2".
        PlayerPrefs.SetInt("Mode", 2);
        var shown = MakeTutorial();
        Host.Frame();
        PlayerPrefs.SetInt("Mode", 3);
        // Mode 3 picks the fourth entry, which has no text, and the component is gone a frame
        // later.
        var empty = MakeTutorial();
        Host.Frame();
        Assert.Equal("Tip 2", shown.GetComponent<Text>().text);
        // Unity's == treats a destroyed object as null, while Assert.Null would see a live
        // reference.
        Assert.True(empty == null);
    }

    private static Tutorial MakeTutorial()
    {
        var tip = Make<Text>("Tutorial").gameObject.AddComponent<Tutorial>();
        tip.TutorialTexts = new[] { "Tip 0", "Tip 1", "Tip 2", "" };
        return tip;
    }

    [Fact]
    public void FirstStartDailyRewardAndReturn()
    {
        // With 2500 of memory the quality level stays at 4 and no warning appears.
        Host.SetMemorySize(2500);
        var menu = StartMenu();
        for (int i = 0; i < 18; i++) Assert.True(SaveSystem.HasKey("Hat" + i));
        // The first start writes Hat0 to Hat17, the default inventory 73, 11, 2, 51, 40, 21 and
        // today as StartTime, with no prefs save.
        Assert.Equal(new[] { 73, 11, 2, 51, 40, 21 }, Array.ConvertAll(new[] { 0, 1, 2, 3, 4, 5 }, i => PlayerPrefs.GetInt("inventory" + i)));
        Assert.Equal(DateTime.Today.ToString("O"), SaveSystem.GetString("StartTime"));
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal(0, Host.PrefsSaves);

        // Two days since StartTime, on returning from a match, raise Daily from 3 to 4, reset
        // Share to 0, save prefs once and show the reward alert because DailyRewardOpened is 0.
        SaveSystem.SetString("StartTime", DateTime.Today.AddDays(-2).ToString("O"));
        SaveSystem.SetInt("Daily", 3);
        SaveSystem.SetInt("Share", 2);
        PlayerPrefs.SetInt("DailyRewardOpened", 0);
        // The Disconnected flag makes the menu show DisconnectedPanel on return.
        MenuScript.Disconnected = true;
        MainCanvasManager.Instance.Back();
        Host.Frame();
        menu = Object.FindObjectOfType<MenuScript>();
        Assert.Equal(1, Host.PrefsSaves);
        Assert.Equal((4, 0), (SaveSystem.GetInt("Daily"), SaveSystem.GetInt("Share")));
        Assert.True(menu.RewardAlert.activeSelf);
        var lost = GameObject.Find("DisconnectedPanel(Clone)").GetComponent<ErrorPopUp>();
        Assert.Equal("与服务器的连接已断开!", lost.GetComponentInChildren<Text>().text);
        lost.PressOk();
        Host.Frame();
        Assert.Null(GameObject.Find("DisconnectedPanel(Clone)"));

        // Without a new session the statics are kept, so Daily is not counted again and no panel
        // reappears.
        StartMenu(false);
        Assert.Equal(4, SaveSystem.GetInt("Daily"));
        Assert.Null(GameObject.Find("DisconnectedPanel(Clone)"));
    }

    [Fact]
    public void LowMemoryLowersQualityAndResolution()
    {
        // With 1200 of memory the quality level falls to 1 and 600 × 400 becomes 480 × 320, a
        // factor of 0.8, without a warning.
        Screen.SetResolution(600, 400, true);
        Host.SetMemorySize(1200);
        StartMenu();
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal((480, 320), (Screen.width, Screen.height));
        Assert.Null(Object.FindObjectOfType<ErrorPopUp>());

        Host.Reset();
        // With 800 of memory the quality level falls to 0, the height becomes 648 and a "Not
        // Enough Ram!" popup shows.
        Host.SetMemorySize(800);
        StartMenu();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(648, Screen.height);
        Assert.StartsWith("Not Enough Ram!", Object.FindObjectOfType<ErrorPopUp>().GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void DailyCountsOnlyAfterADayAndUnderTwelve()
    {
        // 20 hours is less than a day, so Daily stays at 11.
        SaveSystem.SetString("StartTime", DateTime.Now.AddHours(-20).ToString("O"));
        SaveSystem.SetInt("Daily", 11);
        PlayerPrefs.SetInt("DailyRewardOpened", 0);
        var menu = StartMenu();
        Assert.Equal(11, SaveSystem.GetInt("Daily"));
        Assert.False(menu.RewardAlert.activeSelf);

        // A full day raises Daily to 12, yet the alert stays off at that value.
        SaveSystem.SetString("StartTime", DateTime.Today.AddDays(-1).ToString("O"));
        menu = StartMenu(false);
        Assert.Equal(12, SaveSystem.GetInt("Daily"));
        Assert.False(menu.RewardAlert.activeSelf);

        // A StartTime that cannot be parsed is replaced with today.
        SaveSystem.SetString("StartTime", "yesterday");   // unreadable: counted from today on
        StartMenu(false);
        Assert.Equal(DateTime.Today.ToString("O"), SaveSystem.GetString("StartTime"));
    }

    [Fact]
    public void ReturnRewardsGoThroughTheMoneyPanel()
    {
        SaveSystem.SetInt("wam", 15);
        SaveSystem.SetInt("wax", 150);
        StartMenu();
        // Within 2 s the pending wam and wax amounts move into Money and XP and are zeroed, and
        // each appears as an animation.
        Host.Run(2f);
        var panel = MoneyPanelScript.instance;
        Assert.Equal(new[] { 15, 150, 0, 0 }, Array.ConvertAll(new[] { "Money", "XP", "wam", "wax" }, k => SaveSystem.GetInt(k)));
        GameObject money = Child(panel, "AddMoneyAnim(Clone)"), xp = Child(panel, "AddXpAnim(Clone)");
        Assert.Equal(("15", Color.green), (money.GetComponent<Text>().text, money.GetComponent<Text>().color));
        Assert.Equal("150", xp.GetComponent<Text>().text);
        var moneyText = Get<Text>(panel, "MoneyText");
        // The displayed money stays at 0 until the animation ends.
        Assert.Equal("0", moneyText.text);

        // Destroyer is the end event of each animation; after it the panel shows 15 and 150 of the
        // 1000 XP needed.
        money.SendMessage("Destroyer");   // the animations' end events
        xp.SendMessage("Destroyer");
        Host.Frame();
        Assert.Equal("15", moneyText.text);
        Assert.Equal("150/1000", Get<Text>(panel, "XPText").text);
        Assert.Null(Child(panel, "AddMoneyAnim(Clone)"));
    }

    [Fact]
    public void SpendingAndLevelUpShowOnThePanel()
    {
        SaveSystem.SetInt("Money", 20);
        StartMenu();
        var panel = MoneyPanelScript.instance;
        // A negative amount shows its sign, takes the animation's degreseColor and is saved at
        // once: 20 − 5 = 15.
        MoneyPanelScript.AddMoney(-5);
        var spent = Child(panel, "AddMoneyAnim(Clone)").GetComponent<Text>();
        Assert.Equal("-5", spent.text);
        Assert.Equal(Get<Color>(spent.GetComponent<AddmoneyAnim>(), "degreseColor"), spent.color);
        Assert.Equal(15, SaveSystem.GetInt("Money"));

        // 999 XP is one short of 1000, so no level-up yet; the next 1 reaches it, and when that
        // animation ends the level reads 2.
        MoneyPanelScript.AddXp(999);
        Assert.Null(Child(panel, "LevelUpAnim(Clone)"));
        MoneyPanelScript.AddXp(1);
        Child(panel, "LevelUpAnim(Clone)").SendMessage("Destroyer");
        Assert.Equal("2", Get<Text>(panel, "LevelText").text);
    }

    [Fact]
    public void CharacterShop()
    {
        var menu = StartMenu();
        // Saves Character 1 and swaps the MPlayer0 model for MPlayer1.
        menu.ChangeCharacter(1);
        Host.Frame();
        Assert.Equal((1, "MPlayer1(Clone)"), (SaveSystem.GetInt("Character"), menu.CurrentCharacter.name));
        Assert.Null(GameObject.Find("MPlayer0(Clone)"));
        var body = menu.CurrentCharacter.GetComponentInChildren<SkinnedMeshRenderer>();
        SaveSystem.SetInt("Skin1", 2);
        // -1 shows the saved choice: with no Hat1 saved, the hat is startHat[1], Hat2, and the
        // skin is Skin1 2.
        menu.ShowHat(-1);
        menu.ShowSkin(-1);
        Assert.True(Child(body.transform.parent, "Hat2").activeSelf);   // startHat[1]
        Assert.False(Child(body.transform.parent, "Hat1").activeSelf);
        Assert.Equal("Skin1_2", body.sharedMaterial.name);

        menu.CurrentShopType = MenuScript.ShopType.Hat;
        menu.SetShopItem(5);
        Assert.True(Child(body.transform.parent, "Hat5").activeSelf);
        menu.CurrentShopType = MenuScript.ShopType.Skins;
        menu.SetShopItem(3);
        Assert.Equal("Skin1_3", body.sharedMaterial.name);
        Assert.Equal("Skinav1_", menu.AvailablePrefName);
        var showPos = Get<Transform>(menu, "ItemShowPos");
        menu.CurrentShopType = MenuScript.ShopType.ChainSaw;
        // A chainsaw appears at ChainSawPos, hides the character and starts the showcase Animator.
        menu.SetShopItem(4);
        Assert.Equal("ChainSaw4(Clone)", Child(showPos, "ChainSawPos").transform.GetChild(0).name);
        Assert.False(menu.CurrentCharacter.activeSelf);
        Assert.True(showPos.GetComponent<Animator>().enabled);
        menu.CurrentShopType = MenuScript.ShopType.Horse;
        // Picking a horse removes the chainsaw by the next frame.
        menu.SetShopItem(2);
        Host.Frame();
        Assert.Null(Child(showPos, "ChainSaw4(Clone)"));
        Assert.NotNull(Child(showPos, "Horse2(Clone)"));
        Assert.Equal(new[] { 5, 4, 2, 3 }, Array.ConvertAll(new[] { "Hat1", "ChainS", "HorseSkin", "Skin1" }, k => SaveSystem.GetInt(k)));

        var model = new GameObject("Model");   // a shop model with its LODs
        model.SetActive(false);
        var lods = new[] { new Mesh(), new Mesh() };
        model.AddComponent<MeshFilter>().sharedMesh = lods[1];
        model.AddComponent<LodScript>().Lods = lods;
        Host.AddAsset("Model", model);
        model.SetActive(true);
        // The shown copy uses the first LOD mesh, has its LodScript turned off, and stops the
        // showcase Animator.
        menu.ShowShopItem(model, 1);
        var shown = Child(showPos, "Model(Clone)");
        Assert.Same(lods[0], shown.GetComponent<MeshFilter>().sharedMesh);
        Assert.False(shown.GetComponent<LodScript>().enabled);
        Assert.False(showPos.GetComponent<Animator>().enabled);

        // Hiding restores the character and hides the showcase.
        menu.HideShopItem();
        Assert.True(menu.CurrentCharacter.activeSelf);
        Assert.False(showPos.gameObject.activeSelf);
        var turn = menu.CurrentCharacter.transform.rotation;
        // One frame turns the character and reduces addRotation from 30 to somewhere between 1 and
        // 29.
        menu.addRotation = 30f;
        Host.Frame();
        Assert.NotEqual(turn, menu.CurrentCharacter.transform.rotation);
        Assert.InRange(menu.addRotation, 1f, 29f);
    }

    [Fact]
    public void EmotePlaysOverTheSecondClipThenTheControllerReturns()
    {
        var menu = StartMenu();
        var animator = menu.CurrentCharacter.GetComponent<Animator>();
        var real = animator.runtimeAnimatorController;
        // An emote plays through an override controller whose clip 1 is the emote, in the Emoji
        // state.
        menu.ShowAnimation(0);
        Assert.Equal("E_Worm", animator.runtimeAnimatorController.animationClips[1].name);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Emoji"));
        Host.Run(0.5f);
        menu.ShowAnimation(5);
        Assert.Equal("E_Dance", animator.runtimeAnimatorController.animationClips[1].name);
        // The second emote's override is built on the original controller, not on the first
        // emote's.
        Assert.Same(real, ((AnimatorOverrideController)animator.runtimeAnimatorController).runtimeAnimatorController);   // not over the first emote's
        Host.Run(0.8f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Emoji"));
        Assert.NotSame(real, animator.runtimeAnimatorController);
        // The emote is still playing 0.8 s after the second call; after 1.8 s the original
        // controller is back and Emoji has ended.
        Host.Run(1f);
        Assert.Same(real, animator.runtimeAnimatorController);
        Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Emoji"));
    }

    private static MenuItemG[] OpenWeapons(MenuScript menu)
    {
        // Going to Main and back reopens SelectWeapons and refreshes its items.
        menu.ShowMenu("Main");
        menu.ShowMenu("SelectWeapons");
        return menu.GetComponentsInChildren<MenuItemG>();
    }

    [Fact]
    public void WeaponLoadout()
    {
        var menu = StartMenu();
        var slots = OpenWeapons(menu);
        // The first six items are the inventory slots; slot 0 holds the default chainsaw.
        Assert.Equal("ChainSaw", slots[0].ButtonText.text);
        var list = slots[6..];   // the weapon list after the six slots, an item a weapon
        Assert.Equal(77, list.Length);
        var details = Object.FindObjectOfType<WeaponDetails>();
        // Chooses slot 2 as the one to refill.
        menu.ChangeItem(2);
        Assert.Equal(new[] { "AK", "低", "损坏: 20" }, new[] { list[11].ButtonText.text, list[11].ButtonText2.text, list[11].ButtonText3.text });
        // The list index is the weapon ID: choosing item 11 and confirming saves 11 into
        // inventory2.
        list[11].Select();
        Assert.True(details.panel.activeSelf);
        Assert.False(details.Comingsoon.activeSelf);
        Assert.Equal("AK", details.Name.text);
        Assert.Equal(new[] { "等级: 低", "破坏: 20", "弹夹容量: 30", "燃烧: 10" },
            Array.ConvertAll(new[] { "Rank", "Damage", "ClipSize", "FireRate" }, f => Get<Text>(details, f).text));
        details.Select();
        Assert.False(details.panel.activeSelf);
        Assert.Equal(11, PlayerPrefs.GetInt("inventory2"));
        slots = OpenWeapons(menu);
        Assert.Equal("AK", slots[2].ButtonText.text);
        // Reopening keeps 6 + 77 items, so the list is not added twice.
        Assert.Equal(6 + 77, slots.Length);   // the list is made once

        var flareGun = slots[6 + 7];   // no held prefab
        // Item 7 has no held prefab: it shows notExistColor, and its details show Comingsoon with
        // the select button off.
        Assert.Equal(flareGun.notExistColor, flareGun.ItemImage.color);
        flareGun.Select();
        Assert.True(details.Comingsoon.activeSelf);
        Assert.False(details.SelectBtn.interactable);
        Assert.Equal("等级: 金色", Get<Text>(details, "Rank").text);
        // -1 clears slot 2 and closes the details panel while its parent stays active; the slot
        // then shows its empty label with no sprite.
        WeaponDetails.Show(-1, true);
        Assert.Equal(-1, PlayerPrefs.GetInt("inventory2"));
        Assert.False(details.panel.activeSelf);
        Assert.True(details.transform.parent.gameObject.activeSelf);
        slots = OpenWeapons(menu);
        Assert.Equal("空的", slots[2].ButtonText.text);
        Assert.False(slots[2].itemsprite.gameObject.activeSelf);
    }
}
