/*
 * Drives a game mode selector: only the ids in vmodes are reachable by Next and Prev, and each id
 * indexes both the modes captions and ModeElements, whose objects are shown while all others are
 * hidden. The chosen id is stored under the PlayerPrefs key Mode. Start stores 0 first, so the
 * selector always opens on mode 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class MainScript : MonoBehaviour
{
    /// <summary>
    /// Indexed by mode id, so ModeElements needs an entry for every reachable id, up to 10 here.
    /// </summary>
    private string[] modes = new string[] { "训练", "开始普通模式", "火箭", "无限战斗", "创造模式", "在线皇家战斗", "和朋友一起玩", "记忆棒", "小组", "单人战斗", "僵尸感染", "僵尸感染（朋友）" };
    private int[] vmodes = new int[] { 0, 1, 4, 10 };
    [System.Serializable]
    public class Elements
    {
        public GameObject[] e;

        public void SetActive(bool b)
        {
            for (int i = 0; i < e.Length; i++)
            {
                e[i].SetActive(b);
            }
        }
    }
    public Elements[] ModeElements;
    public Text GameModeText;
    public Text RecordText;
    public Button StartBtn;
    public GameObject OnlineAlert;
    void Start()
    {
        PlayerPrefs.SetInt("Mode", 0);
        int mode = PlayerPrefs.GetInt("Mode", 1);
        SetModeElements(mode);
    }

    private void SetModeElements(int id)
    {
        for (int i = 0; i < ModeElements.Length; i++)
        {
            ModeElements[i].SetActive(false);
        }
        ModeElements[id].SetActive(true);
        GameModeText.text = modes[id];
        // Only ids 1, 5 and 6 write a saved best record; other ids leave the record text as it
        // was.
        if (id == 1)
            RecordText.text = "最好成绩: " + SaveSystem.GetInt("offlinerecord", 0) + " 获胜";
        else if (id == 5)
            RecordText.text = "最好成绩: " + SaveSystem.GetInt("multirecord", 0) + " 获胜";
        else if (id == 6)
            RecordText.text = "最好成绩: " + SaveSystem.GetInt("playwfrecord", 0) + " 获胜";
        if (id == 7 || id == 8)
            StartBtn.interactable = false;
        else
            StartBtn.interactable = true;
    }
    public void NextSelectMode()
    {
        int mode = PlayerPrefs.GetInt("Mode", 1);
        // Turns the stored id into its position in vmodes; e.g. stored 4 is position 2, the next
        // position 3 gives id 10, and after 10 it wraps to id 0.
        for (int i = 0; i < vmodes.Length; i++)
        {
            if (vmodes[i] == mode)
            {
                mode = i;
                Debug.Log(vmodes[i]);
                break;
            }
        }
        mode++;
        if (vmodes.Length <= mode)
            mode = 0;
        PlayerPrefs.SetInt("Mode", vmodes[mode]);
        SetModeElements(vmodes[mode]);
    }
    public void PrevSelectMode()
    {
        int mode = PlayerPrefs.GetInt("Mode", 1);
        for (int i = 0; i < vmodes.Length; i++)
        {
            if (vmodes[i] == mode)
            {
                mode = i;
                break;
            }
        }
        // Going back from id 0 gives position -1, which wraps to the last position and id 10.
        mode--;
        if (mode < 0)
            mode = vmodes.Length - 1;
        PlayerPrefs.SetInt("Mode", vmodes[mode]);
        SetModeElements(vmodes[mode]);
    }



    void Update()
    {

    }
}
