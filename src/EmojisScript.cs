/*
 * Emote picker that pages through the Emojitems entries ten at a time. For each page it fills the
 * images, names and buttons and disables entries whose pack is locked. The page index id comes
 * from IngameManager in Start and is written back in OnDestroy, so reopening returns to the same
 * page. Opening the picker hides the crosshair, which OnDestroy restores, and pressing a slot
 * sends page * 10 + slot to the local player's OnEmoji and closes the panel.
 */
using CoverShooter;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EmojisScript : MonoBehaviour
{
    [SerializeField] Emojitems emojitems;
    /// <summary>
    /// One image per slot on a page; SetState treats their count as the slots shown per page.
    /// </summary>
    [SerializeField] Image[] images;
    /// <summary>
    /// Rebuilt in Start from the Button on each image, so slot i's button always belongs to
    /// images[i].
    /// </summary>
    [SerializeField] Button[] buttons;
    [SerializeField] Text[] names;
    [SerializeField] Text StateNum;

    bool lastCrosshairEnabled;
    /// <summary>
    /// id is the current page, all is the page count.
    /// </summary>
    int id, all;
    int n;
    IngameManager ingameManager;
    /// <summary>
    /// Maps each listed English emote name to a fixed display string; any name not listed gives an
    /// empty string.
    /// </summary>
    public string MyNmae(string str)
    {
        string re = "";
        switch (str)
        {
            case "Worm":
                re = "蠕动";
                break;
            case "Bow":
                re = "鞠躬";

                break;
            case "Celebrate 1":
                re = "庆祝1";

                break;
            case "Celebrate 2":
                re = "庆祝2";

                break;
            case "Chicken":
                re = "鸡";

                break;
            case "Dance":
                re = "跳舞";

                break;
            case "Despair":
                re = "绝望";

                break;
            case "Glory spin":
                re = "荣耀旋转";

                break;
            case "Knuckle":
                re = "指关节";

                break;
            case "Mr Universe":
                re = "环球先生";

                break;
            case "Ride the Bull":
                re = "不顾一切";

                break;
            case "Robot Dance":
                re = "机器人舞蹈";

                break;
            case "Im waiting":
                re = "我在等";

                break;
            case "Victory taunt":
                re = "胜利嘲讽";

                break;
            case "Death threat 03":
                re = "死亡威胁03";

                break;
            case "Death threat 01":
                re = "死亡威胁01";

                break;
            case "Mid rhythm 02":
                re = "中节奏02";

                break;
            case "Death threat 02":
                re = "死亡威胁02";

                break;
            case "Mime in a box":
                re = "在盒子里默剧";

                break;
            case "Chest beat":
                re = "胸部跳动";

                break;
            case "Moonwalk 01":
                re = "月球漫步01";

                break;
            case "Cheer":
                re = "欢呼";

                break;
            case "Mid rhythm 01":
                re = "中节奏01";

                break;
            case "Finger":
                re = "手指";

                break;
            case "Shake behind":
                re = "甩掉";

                break;
            case "High rhythm 01":
                re = "高节奏01";

                break;
            case "Rodeo dance":
                re = "竞技舞蹈";

                break;
            case "Giving direction":
                re = "指示";

                break;
            case "Shoulder brush off":
                re = "肩刷";

                break;
            case "Karate kick":
                re = "空手道踢腿";

                break;
            case "Shadow boxing":
                re = "太极拳";

                break;
            case "Mid rhythm 03":
                re = "中节奏03";

                break;
            case "Invisible lasso":
                re = "隐形套索";

                break;
            case "Face palm":
                re = "掌心";

                break;
            case "Sword kneel":
                re = "跪下";

                break;
            case "High rhythm 03":
                re = "高节奏3";

                break;
            case "Fake stair walk":
                re = "走楼梯";

                break;
            case "Come here":
                re = "过来";

                break;
            case "High rhythm 04":
                re = "高节奏4";

                break;
            case "Hat tip":
                re = "帽子尖";

                break;
            case "Up yours":
                re = "去你的";

                break;
            case "High rhythm 02":
                re = "高节奏2";

                break;
            case "Slow rhythm 01":
                re = "慢节奏01";

                break;
            case "Fishing taunt":
                re = "嘲笑";

                break;
            case "Slow rhythm 02":
                re = "慢节奏02";

                break;
            case "Warm up":
                re = "热身";

                break;
            case "Sword raise":
                re = "剑拔弩张";

                break;
            case "Yes":
                re = "是";

                break;
            case "Laying":
                re = "铺设";

                break;
            case "Fall":
                re = "落下";

                break;
        }
        return re;
    }

    void SetState()
    {
        // Shows the page as "current/total"; on the first page with 48 entries that is "1/5".
        StateNum.text = (id + 1).ToString() + "/" + Mathf.CeilToInt(emojitems.emojilen / 10f).ToString();

        // Pack 0 is always unlocked, and packs 1 to 3 are unlocked by saved keys "emoji1" to
        // "emoji3".
        bool[] unlocked = new bool[] { true, SaveSystem.HasKey("emoji1"), SaveSystem.HasKey("emoji2"), SaveSystem.HasKey("emoji3") };
        for (int i = 0; i < images.Length; i++)
        {
            // Global entry index for slot i; page 2, slot 3 is entry 23.
            n = i + id * 10;
            if (n < emojitems.emojilen)
            {
                images[i].gameObject.SetActive(true);
                names[i].gameObject.SetActive(true);
                images[i].sprite = emojitems.GetSprite(n);
                names[i].text = MyNmae(emojitems.names[n]);
                // Entries are grouped in packs of twelve, so entry 25 falls in pack 2 and needs
                // "emoji2".
                buttons[i].interactable = unlocked[n / 12];
            }
            else
            {
                // Slots past the last entry are hidden; with 48 entries and ten slots, page 4
                // shows entries 40–47 and hides slots 8 and 9.
                images[i].gameObject.SetActive(false);
                names[i].gameObject.SetActive(false);
            }


        }
    }
    /// <summary>
    /// Past the last page wraps to the first.
    /// </summary>
    public void Next()
    {
        id++;

        if (id >= all) id = 0;

        SetState();
    }

    /// <summary>
    /// Before the first page wraps to the last.
    /// </summary>
    public void Prev()
    {
        id--;

        if (id < 0) id = all - 1;

        SetState();
    }

    void Start()
    {
        ingameManager = IngameManager.instance;
        if (ingameManager)
        {
            id = ingameManager.EmojiState;
        }

        // Pages needed for all entries, rounding up: 48 entries give 5.
        all = Mathf.CeilToInt(emojitems.emojilen / 10f);

        Vector3 startscale = transform.localScale;

        // Starts at 80% size and springs back to full size over one second with an elastic ease.
        transform.localScale = startscale * .8f;

        transform.DOScale(startscale, 1f).SetEase(Ease.OutElastic);

        // Saved so OnDestroy can restore the crosshair to its state before the panel opened.
        lastCrosshairEnabled = IngameManager.instance.Camera.IsCrosshairEnabled;
        IngameManager.instance.Camera.IsCrosshairEnabled = false;

        buttons = new Button[images.Length];
        for (int i = 0; i < images.Length; i++)
        {
            buttons[i] = images[i].GetComponent<Button>();
        }

        SetState();
    }

    public void PressButton(Transform Button)
    {
        if (CharacterMotor.myPlayer)
        {
            // The pressed button's object name is parsed as its slot number, so page 2 with slot
            // "3" sends 23; int.Parse throws if the name is not an integer.
            int buttonId = id * 10 + int.Parse(Button.name);
            CharacterMotor.myPlayer.OnEmoji(buttonId);
            Destroy(gameObject);
        }
    }

    public void OnDestroy()
    {
        // Runs for every way the panel closes, including after an emote is sent.
        IngameManager.instance.Camera.IsCrosshairEnabled = lastCrosshairEnabled;

        if (ingameManager)
        {
            ingameManager.EmojiState = id;
        }
    }

    public void PressDestroy()
    {
        Destroy(gameObject);
    }
}
