/*
 * Runs the main menu scene: it shows one named child panel at a time, previews characters and shop
 * items, and plays emoji animations on the displayed character. Awake seeds default save values
 * and advances a daily counter when at least a day has passed since the stored start time. On the
 * first launch it also picks a quality level and a reduced resolution from system memory. Shop
 * calls route through CurrentShopType, which chooses both the save key and the preview method.
 * Play reads the saved "Mode" to decide which scene or panel comes next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using System.Globalization;

public class MenuScript : MonoBehaviour
{

    public string firstMenu = "Main";
    public bool OnFirst = true;
    /// <summary>
    /// Static, so it survives scene reloads; this class only writes it, in ChangeItem.
    /// </summary>
    public static int ChangeItemIndex;
    public Text MenuName;
    public GameObject[] CharacterPrefabs;
    public GameObject CurrentCharacter;
    private AudioSource audioSource;
    /// <summary>
    /// Filled once from Screen.currentResolution while still zero, so later menu loads keep the
    /// first reading even after Screen.SetResolution has lowered the resolution.
    /// </summary>
    public static int ScreenW, ScreenH;
    public GameObject BuyButton;
    public GameObject Donthaveenught;
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened menu.
    /// </summary>
    public static MenuScript instatiate;
    /// <summary>
    /// Hours added to the current time before the elapsed days are counted; 24 makes a same-day
    /// launch count as one day.
    /// </summary>
    public int debugTime;

    public GameObject InstagramAlert; public GameObject RewardAlert; public GameObject FriendAlert;

    [SerializeField] private GameObject LoadMapPanel;
    [SerializeField] private GameObject DisconnectedPanel;

    [Serializable]
    public enum ShopType
    {
        Character,
        Hat,
        ChainSaw,
        Horse,
        Skins
    }

    public float addRotation;
    /// <summary>
    /// Default hat per character index, written only to the keys "Hat0" through "Hat17" that are
    /// not saved yet.
    /// </summary>
    [SerializeField] private int[] startHat = new int[18] { 1, 2, 3, 4, 5, 6, 7, 4, 3, 1, 2, 6, 6, 1, 4, 2, 6, 1 };
    /// <summary>
    /// Copied into PlayerPrefs "inventory0" through "inventory5" when "inventory0" is missing.
    /// </summary>
    public static int[] FirstStartWeapons = new int[6] { 73, 11, 2, 51, 40, 21 };

    [SerializeField] private Emojitems emojitems;
    [SerializeField] private AnimationClip myclip;
    private AnimatorOverrideController aoc;
    private RuntimeAnimatorController RealController;
    private Coroutine offemojic;
    [SerializeField] private GameObject logo;

    public ShopType CurrentShopType;
    /// <summary>
    /// Key that holds the chosen item for the current shop type. Hat and Skins include the saved
    /// character index, so each character keeps its own choice; character 3 gives "Hat3". Any other
    /// value gives an empty string.
    /// </summary>
    public string SelectedPrefName
    {
        get
        {
            switch (CurrentShopType)
            {
                case ShopType.Character:
                    return "Character";
                case ShopType.Hat:
                    return "Hat" + SaveSystem.GetInt("Character").ToString();
                case ShopType.ChainSaw:
                    return "ChainS";
                case ShopType.Horse:
                    return "HorseSkin";
                case ShopType.Skins:
                    return "Skin" + SaveSystem.GetInt("Character").ToString();
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// Key prefix for availability flags; for Skins it embeds the character index plus a trailing
    /// underscore, so character 3 gives "Skinav3_".
    /// </summary>
    public string AvailablePrefName
    {
        get
        {
            switch (CurrentShopType)
            {
                case ShopType.Character:
                    return "char";
                case ShopType.Hat:
                    return "Hatav";
                case ShopType.ChainSaw:
                    return "ChainSav";
                case ShopType.Horse:
                    return "HorseSkinV";
                case ShopType.Skins:
                    return "Skinav" + SaveSystem.GetInt("Character").ToString() + "_";
            }
            return string.Empty;
        }
    }
    public int selectedID;
    public string selectedproductID;
    public int selectedcost;

    [SerializeField] private Transform ItemShowPos;
    [SerializeField] private ClothItems clothItems;

    [SerializeField] private GameObject BreadInfectionPanel;
    [SerializeField] private GameObject BIPInstance;
    public void GoToHudLayoutTool()
    {
        SceneManager.LoadScene("hudlayoutTool");
    }
    /// <summary>
    /// Swaps the character's animator controller for an override whose clip at index 1 is replaced
    /// by the resource "E_" plus the emoji name, then fires the "Emoji" trigger.
    /// </summary>
    public void ShowAnimation(int id)
    {
        Animator myAnimator = CurrentCharacter.GetComponent<Animator>();
        // RealController is non-null only while an earlier emoji is still being watched, because
        // OffEmojiW clears it at the end. In that case the old override and its watcher are torn
        // down before the new ones are built.
        if (!RealController) RealController = myAnimator.runtimeAnimatorController;
        else
        {
            Destroy(aoc);
            Resources.UnloadUnusedAssets();
            StopCoroutine(offemojic);
        }
        // Snaps the character to the origin with a fixed facing; Update's easing back to the
        // origin is skipped while RealController is set.
        CurrentCharacter.transform.position = Vector3.zero;
        CurrentCharacter.transform.rotation = Quaternion.Euler(0, 137.5f, 0);

        aoc = new AnimatorOverrideController(RealController);
        myclip = Resources.Load<AnimationClip>("E_" + emojitems.names[id]);


        var anims = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AnimationClip, AnimationClip>>();
        // The base controller must hold at least two clips; the one at index 1 is the clip
        // replaced by the emoji.
        anims.Add(new System.Collections.Generic.KeyValuePair<AnimationClip, AnimationClip>(aoc.animationClips[1], myclip));
        aoc.ApplyOverrides(anims);

        myAnimator.runtimeAnimatorController = aoc;

        // The watcher starts before the trigger fires and waits 0.2 s, which gives the animator
        // time to enter the "Emoji" state.
        offemojic = StartCoroutine(OffEmojiW(myAnimator, CurrentCharacter));

        myAnimator.SetTrigger("Emoji");

    }

    /// <summary>
    /// Static, so it is true only for the first Awake in the process; every later menu load saves
    /// to disk first.
    /// </summary>
    static bool firstStart = true;
    /// <summary>
    /// Polls layer 0 every 0.1 s. Once it is no longer in the "Emoji" state, it restores the real
    /// controller and frees the override. If the character was destroyed, it stops without
    /// restoring anything. Either way it clears RealController, so the next ShowAnimation caches
    /// the controller again.
    /// </summary>
    private IEnumerator OffEmojiW(Animator animator, GameObject character)
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (!character) break;

            AnimatorStateInfo asi = animator.GetCurrentAnimatorStateInfo(0);
            if (!asi.IsName("Emoji"))
            {
                character.GetComponent<Animator>().runtimeAnimatorController = RealController;
                Destroy(aoc);
                Resources.UnloadUnusedAssets();
                break;
            }
        }
        RealController = null;
    }
    /// <summary>
    /// Spins the character by addRotation every frame while addRotation decays toward zero. At 60
    /// fps each frame keeps about 83% of it (1 − 10/60), so a spin fades out within a fraction of a
    /// second.
    /// </summary>
    private void Update()
    {
        if (!RealController)
        {
            CurrentCharacter.transform.position = Vector3.Lerp(CurrentCharacter.transform.position, Vector3.zero, Time.deltaTime * 3);
        }
        CurrentCharacter.transform.rotation *= Quaternion.Euler(0, addRotation, 0);

        addRotation = Mathf.Lerp(addRotation, 0, Time.deltaTime * 10);
    }
    public static bool Disconnected = false;
    private void Awake()
    {
        if (firstStart) firstStart = false;
        else SaveSystem.SaveToDisk();

        if (PlayerPrefs.GetInt("getmoreopened") == 0) InstagramAlert.SetActive(true);

        for (int i = 0; i < startHat.Length; i++)
        {
            if (!SaveSystem.HasKey("Hat" + i)) SaveSystem.SetInt("Hat" + i, startHat[i]);
        }

        // Today's midnight in the round-trip "O" format, which is the same format TryParseExact
        // expects below.
        string calculateDailyToday = DateTime.Today.ToString("O");
        bool dailyShow = false;
        // dailyShow is true only when a start time was saved by an earlier run.
        if (!SaveSystem.HasKey("StartTime"))
        {
            SaveSystem.SetString("StartTime", calculateDailyToday);
        }
        else dailyShow = true;

        if (SaveSystem.HasKey("StartTime"))
        {
            Debug.LogError("dfsd: " + SaveSystem.GetString("StartTime", calculateDailyToday));
            // If the stored text does not parse, it falls back to today and rewrites the key, so
            // the elapsed days come out as zero this run.
            if (!DateTime.TryParseExact(SaveSystem.GetString("StartTime", calculateDailyToday), "O", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
            {
                Debug.LogError("Time Parse Error");
                result = DateTime.Today;
                SaveSystem.SetString("StartTime", calculateDailyToday);
            }

            DateTime now = DateTime.Now;
            TimeSpan debugTimeSpan = new TimeSpan(debugTime, 0, 0);
            // Hours since the stored midnight plus debugTime. 30 hours gives 30/24 = 1.25, which
            // truncates to 1 day. Abs means a stored time in the future also counts as elapsed
            // days.
            TimeSpan thisTimeDiff = now.AddHours(debugTimeSpan.TotalHours) - result;
            Debug.Log(" Last claim was " + (long)thisTimeDiff.TotalHours + " hours ago.");
            int days = (int)Math.Abs(thisTimeDiff.TotalHours / 24);
            Debug.LogError("keramia " + days);
            // Resets "Share", increments "Daily" and restarts the count from today. It raises
            // DailyRewardOpened only while "Daily" is under 12, and that flag turns on RewardAlert
            // at the end of Awake.
            if (days >= 1)
            {
                SaveSystem.SetInt("Share", 0);
                SaveSystem.SetInt("Daily", SaveSystem.GetInt("Daily") + 1);
                SaveSystem.SetString("StartTime", DateTime.Today.ToString("O"));
                if (SaveSystem.GetInt("Daily") < 12) PlayerPrefs.SetInt("DailyRewardOpened", 1);

            }
        }

        instatiate = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        ControlFreak2.CFCursor.lockState = CursorLockMode.None;
        ControlFreak2.CFCursor.visible = true;
        if (OnFirst == true)
        {
            ShowMenu(firstMenu);
        }

        // Starting inventory is seeded only when slot 0 has never been written.
        if (!PlayerPrefs.HasKey("inventory0"))
        {
            for (int i = 0; i < FirstStartWeapons.Length; i++)
            {
                PlayerPrefs.SetInt("inventory" + i, FirstStartWeapons[i]);
            }
        }
        ChangeCharacter(SaveSystem.GetInt("Character"));

        // Returning to the menu drops any Photon connection left over from a match.
        if (PhotonNetwork.connected)
        {
            print("photonDisconnect");
            PhotonNetwork.Disconnect();
        }

        if (ScreenW == 0)
        {
            Resolution currentResolution = Screen.currentResolution;
            ScreenW = currentResolution.width;
            ScreenH = currentResolution.height;
        }

        // Runs once per install; it raises the quality level by one only if a start time already
        // existed before this run.
        if (!PlayerPrefs.HasKey("lbCheck"))
        {
            PlayerPrefs.SetInt("lbCheck", 1);
            if (dailyShow == true)
            {
                QualitySettings.SetQualityLevel(QualitySettings.GetQualityLevel() + 1);
            }
        }

        if (Disconnected == true)
        {
            Disconnected = false;
            Instantiate(DisconnectedPanel);
        }
        // First launch only: the quality level follows system memory in MB, and the two lowest
        // tiers also store a reduced resolution.
        if (!SaveSystem.HasKey("FirstStart"))
        {
            SaveSystem.SetInt("FirstStart", 1);
            if (SystemInfo.systemMemorySize > 2700)
            {
                QualitySettings.SetQualityLevel(5);
            }
            else if (SystemInfo.systemMemorySize > 2300)
            {
                QualitySettings.SetQualityLevel(4);
            }
            else if (SystemInfo.systemMemorySize > 2000)
            {
                QualitySettings.SetQualityLevel(3);
            }
            else if (SystemInfo.systemMemorySize > 1350)
            {
                QualitySettings.SetQualityLevel(2);
            }
            else if (SystemInfo.systemMemorySize > 1000)
            {
                QualitySettings.SetQualityLevel(1);
                float resolution = 0.7f;
                // Scales the screen by 0.7 but keeps the height at 320 or more. With ScreenH 400,
                // 0.7 gives 280, so the factor becomes 0.8 and the height 320. The width uses the
                // same factor to keep the aspect ratio.
                if ((ScreenH * resolution) < 320) resolution = 320f / ScreenH;
                PlayerPrefs.SetInt("ResW", Mathf.RoundToInt(ScreenW * resolution));
                PlayerPrefs.SetInt("ResH", Mathf.RoundToInt(ScreenH * resolution));
            }
            else
            {
                ErrorPopUp.Show("Not Enough Ram!\n Minimum 1000 MB");
                QualitySettings.SetQualityLevel(0);
                float resolution = 0.6f;
                if ((ScreenH * resolution) < 320) resolution = 320f / ScreenH;
                PlayerPrefs.SetInt("ResW", Mathf.RoundToInt(ScreenW * resolution));
                PlayerPrefs.SetInt("ResH", Mathf.RoundToInt(ScreenH * resolution));
            }
        }




        // A stored resolution is applied on every menu load, not only on the first.
        if (PlayerPrefs.HasKey("ResW"))
            Screen.SetResolution(PlayerPrefs.GetInt("ResW"), PlayerPrefs.GetInt("ResH"), Screen.fullScreen);

        StartCoroutine(MoneyAddWait());

        // Defaults to 1, so the reward alert shows if the key was never written.
        if (PlayerPrefs.GetInt("DailyRewardOpened", 1) == 1)
        {
            RewardAlert.SetActive(true);
        }
    }
    /// <summary>
    /// After one second it credits pending money from "wam" and zeroes it. After another second it
    /// does the same for pending XP from "wax". Zeroing stops a later menu load from crediting the
    /// same amount again.
    /// </summary>
    private IEnumerator MoneyAddWait()
    {
        yield return new WaitForSeconds(1f);
        if (PlayerPrefs.GetInt("showAds", 0) == 1)
        {
            PlayerPrefs.SetInt("showAds", 0);

        }
        int wam = SaveSystem.GetInt("wam");
        if (wam > 0)
        {
            MoneyPanelScript.AddMoney(wam);
            SaveSystem.SetInt("wam", 0);
        }
        yield return new WaitForSeconds(1f);
        int wax = SaveSystem.GetInt("wax");
        if (wax > 0)
        {
            MoneyPanelScript.AddXp(wax);
            SaveSystem.SetInt("wax", 0);
        }
    }
    /// <summary>
    /// An id of -1 means the hat saved for the current character; without a character nothing is
    /// shown.
    /// </summary>
    public void ShowHat(int id)
    {
        if (id == -1) id = SaveSystem.GetInt("Hat" + SaveSystem.GetInt("Character"));

        if (CurrentCharacter)
        {
            CurrentCharacter.GetComponent<SkinManager>().ShowHat(id);
        }
    }
    public void ShowSkin(int id)
    {
        if (id == -1) id = SaveSystem.GetInt("Skin" + SaveSystem.GetInt("Character"));

        if (CurrentCharacter)
        {
            CurrentCharacter.GetComponent<SkinManager>().ShowSkin(id);
        }
    }
    /// <summary>
    /// Saves the choice under SelectedPrefName and then previews it; Character goes through
    /// ChangeCharacter, which saves "Character" itself. Chainsaw and horse ids index clothItems
    /// arrays directly and must be in range.
    /// </summary>
    public void SetShopItem(int id)
    {
        switch (CurrentShopType)
        {
            case ShopType.Character:
                ChangeCharacter(id);
                break;
            case ShopType.Hat:
                SaveSystem.SetInt(SelectedPrefName, id);
                ShowHat(id);
                break;
            case ShopType.ChainSaw:
                SaveSystem.SetInt(SelectedPrefName, id);
                ShowShopItem(clothItems.ChainSawModels[id], 0);
                break;
            case ShopType.Horse:
                SaveSystem.SetInt(SelectedPrefName, id);
                ShowShopItem(clothItems.HorseModels[id], 1);
                break;
            case ShopType.Skins:
                SaveSystem.SetInt(SelectedPrefName, id);
                ShowSkin(id);
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// Previews an item without saving it.
    /// </summary>
    public void ShowShopItem(int id)
    {
        switch (CurrentShopType)
        {
            case ShopType.Character:
                ShowCharacter(id);
                break;
            case ShopType.Hat:
                ShowHat(id);
                break;
            case ShopType.ChainSaw:
                ShowShopItem(clothItems.ChainSawModels[id], 0);
                break;
            case ShopType.Horse:
                ShowShopItem(clothItems.HorseModels[id], 1);
                break;
            case ShopType.Skins:
                ShowSkin(id);
                break;
        }

    }
    /// <summary>
    /// Slot 1 is the horse slot: its animator is stopped and rotation reset so the model stays
    /// still, while other slots animate.
    /// </summary>
    public void ShowShopItem(GameObject pref, int index)
    {
        if (index == 1)
        {
            ItemShowPos.rotation = Quaternion.identity;
            ItemShowPos.GetComponent<Animator>().enabled = false;
        }
        else
        {
            ItemShowPos.GetComponent<Animator>().enabled = true;
        }
        // Clears models left under every slot from earlier previews; Destroy takes effect at the
        // end of the frame.
        foreach (Transform item in ItemShowPos)
        {
            if (item.childCount > 0)
            {
                foreach (Transform item2 in item)
                {
                    Destroy(item2.gameObject);
                }
            }
        }
        CurrentCharacter.SetActive(false);
        ItemShowPos.gameObject.SetActive(true);
        // The model is parented under the chosen slot. If it has a LodScript, that script is
        // disabled and the LOD 0 mesh is forced, so the preview always shows full detail.
        LodScript lod = Instantiate(pref, ItemShowPos.GetChild(index)).GetComponentInChildren<LodScript>();
        if (lod)
        {
            lod.enabled = false;
            SkinnedMeshRenderer smr = lod.GetComponent<SkinnedMeshRenderer>();
            if (smr)
            {
                smr.sharedMesh = lod.Lods[0];
            }
            else
            {
                lod.GetComponent<MeshFilter>().sharedMesh = lod.Lods[0];
            }
        }
    }
    public void HideShopItem()
    {
        CurrentCharacter.SetActive(true);
        ItemShowPos.gameObject.SetActive(false);

    }

    /// <summary>
    /// Routes by the saved "Mode" (default 1). Modes 5 and 6 load the lobby with and without
    /// auto-connect, 7 and 8 do nothing, and 4 opens the map panel. Bread infection modes reuse or
    /// create their panel; anything else loads "Loading" offline.
    /// </summary>
    public void Play()
    {
        if (PlayerPrefs.GetInt("Mode", 1) == 5)
        {
            PhotonNetwork.offlineMode = false;
            LobbyNetwork.AutoConnect = true;
            SceneManager.LoadScene("Lobby");
        }
        else if (PlayerPrefs.GetInt("Mode", 1) == 6)
        {
            PhotonNetwork.offlineMode = false;
            LobbyNetwork.AutoConnect = false;
            SceneManager.LoadScene("Lobby");
        }
        else if (PlayerPrefs.GetInt("Mode", 1) == 7 || PlayerPrefs.GetInt("Mode", 1) == 8)
        {
            return;
        }
        else if (PlayerPrefs.GetInt("Mode", 1) == 4)
        {
            Instantiate(LoadMapPanel);
        }
        else if (GameModes.Breadinfection || GameModes.BreadinfectionParty)
        {
            if (BIPInstance)
            {
                BIPInstance.SetActive(true);
            }
            else
            {
                BIPInstance = Instantiate(BreadInfectionPanel);
            }
        }
        else
        {
            PhotonNetwork.Disconnect();
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.LoadLevel("Loading");
        }
    }
    public void ChangeItem(int Index)
    {
        ChangeItemIndex = Index;
    }
    /// <summary>
    /// An index of -1 uses the saved character. The prefab "MPlayer" plus the index is loaded from
    /// Resources and replaces the current one.
    /// </summary>
    public void ShowCharacter(int Index)
    {
        if (Index == -1) Index = SaveSystem.GetInt("Character");

        if (CurrentCharacter)
        {
            Destroy(CurrentCharacter);
        }
        CurrentCharacter = Instantiate(Resources.Load<GameObject>("MPlayer" + Index));

    }
    public void ChangeCharacter(int Index)
    {
        SaveSystem.SetInt("Character", Index);
        ShowCharacter(Index);

    }


    public void ShowMenu(string menuName)
    {
        if (menuName == "GetMore" || menuName == "Options")
        {
            PlayerPrefs.SetInt("getmoreopened", 1);
            InstagramAlert.SetActive(false); logo.SetActive(false);
        }
        else logo.SetActive(true);


        if (menuName == "DailyReward")
        {
            PlayerPrefs.SetInt("DailyRewardOpened", 0);
            RewardAlert.SetActive(false);
        }

        // Puts a space before each capital letter, so "DailyReward" becomes " Daily Reward" and is
        // shown as "| Daily Reward |".
        string name = string.Empty;
        for (int i = 0; i < menuName.Length; i++)
        {
            if (char.IsLetter(menuName[i]) && char.IsUpper(menuName[i]))
            {
                name += " ";
            }
            name += menuName[i].ToString();
        }
        MenuName.text = "|" + name + " |";
        // Activates only the child whose name equals menuName; if none matches, every child is
        // hidden.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == menuName)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    public void ShowYS()
    {
        ADManager.Instance.ShowYS();
    }
}
