/*
 * Shows a PlayFab leaderboard as three text columns inside item, with a Loading panel shown while
 * waiting and on errors. On enable, if Names is empty, it builds Names from the PlayFabManager
 * syncRecords entry whose Name equals PrefName. SetState picks a tab: it resets valt, shows
 * Loading, hides item and outlines only the chosen button. GetScore reads currentTop10LB in the
 * lobby and currentTop100LB elsewhere, hides Loading the first time data arrives after a SetState,
 * and writes the rank-and-name, score and placeholder columns. Error sends PlayFab error messages
 * to a popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using System.Linq;
using System.Text;
using PlayFab;

public class LeaderSpawn : MonoBehaviour
{
    public GameObject item;
    public GameObject Loading;
    public string[] Names = new string[] { "online weekly" };
    string code = string.Empty;
    int totalScore = 0;
    public string privateCode = string.Empty;
    public string publicCode = string.Empty;
    public string PrefName;
    public static LeaderSpawn instatiate;
    [SerializeField]
    private GameObject[] Buttons;
    [SerializeField]
    bool isLobby;
    [SerializeField]
    private int state;
    private Transform itemT;
    private bool valt;
    private string playerName;
    private void OnEnable()
    {
        instatiate = this;
        if (PlayFabManager.instatiate != null)
        {
            // Names has one default entry, so this rebuild only runs when Names was set empty, for
            // example in the inspector.
            if(Names.Length == 0)
            {
                foreach(var s in PlayFabManager.instatiate.syncRecords)
                {
                    if(s.Name == PrefName)
                    {
                        // The sum records come first, then the maximum records; 2 sum and 3
                        // maximum records give five names.
                        Names = new string[s.SumRecords.Length + s.MaximumRecords.Length];
                        int i = 0;
                        foreach (var ss in s.SumRecords)
                        {
                            Names[i++] = ss;
                        }
                        foreach (var ss in s.MaximumRecords)
                        {
                            Names[i++] = ss;
                        }
                        break;
                    }
                }
            }
            
            // Outside the lobby, the current tab is selected again only when PlayerDataChanged is
            // set.
            if (!isLobby && PlayFabManager.instatiate.PlayerDataChanged)
            {
                
                SetState(state);
            }
        }
    }
    public void SetState(int id)
    {
        
        state = id;
        // Clearing valt lets the next GetScore that has data hide Loading once more.
        valt = false;
        Loading.SetActive(true);
        Loading.GetComponentInChildren<Text>().text = "Loading...";
        item.gameObject.SetActive(false);
        if (Buttons.Length != 0)
        {
            foreach (GameObject but in Buttons)
            {
                but.GetComponent<Outline>().enabled = false;
            }
            // state indexes Buttons, so it must be in range whenever Buttons is not empty.
            Buttons[state].GetComponent<Outline>().enabled = true;
        }
    }
    void Start()
    {
        // Without a PlayFabManager, Start leaves the panel as it is.
        if(PlayFabManager.instatiate == null)
        {
            return;
        }
        SetState(state);
    }

    void Error(PlayFabError error)
    {
        Loading.GetComponentInChildren<Text>().text = "Upps.. Failed to load!";
        // A connection hint is added only for this exact message.
        if ("Cannot resolve destination host" == error.ErrorMessage)
        {
            error.ErrorMessage += "\nPlease check your internet connection!";
        }
        ErrorPopUp.Show(error.ErrorMessage);
    }
    public void GetScore()
    {
        PlayFabManager m = PlayFabManager.instatiate;
        List<PlayerLeaderboardEntry> list;
        if (isLobby)
        {
            list = m.currentTop10LB;
        }
        else
        {
            list = m.currentTop100LB;
        }
        if (list.Count > 0)
        {
            if (!valt)
            {
                Loading.SetActive(false);
                valt = true;
            }
            
            itemT = item.transform;
            item.gameObject.SetActive(true);
            StringBuilder places = new StringBuilder();
            StringBuilder idTexts = new StringBuilder();
            StringBuilder scores = new StringBuilder();
            int i = 0;

            // Inside the loop, item is a leaderboard entry that shadows the GameObject field of
            // the same name.
            foreach (var item in list)
            {
                Debug.Log((item.Position + 1) + ", " + ((!string.IsNullOrEmpty(item.DisplayName)) ? item.DisplayName : item.PlayFabId) + ", " + item.StatValue);
                i++;
                // A player with no display name is shown as "Player N", where N is the sum of the
                // character codes of PlayFabId mod 10000; "AB" gives 65+66 = 131, so "Player 131".
                if (string.IsNullOrEmpty(item.DisplayName))
                {
                    int count = 0;
                    foreach (char c in item.PlayFabId)
                    {
                        count += c;
                    }
                    count %= 10000;
                    playerName = "Player " + count;
                }
                else
                {
                    playerName = item.DisplayName;
                }
                // Position is zero-based, so the top entry shows 1.
                places.Append(item.Position + 1);
                places.Append(" ");
                places.Append(playerName);
                places.Append("\n");
                scores.Append(item.StatValue);
                scores.Append("\n");
                // The third column gets one "_" line per row, so its line count matches the other
                // columns.
                idTexts.Append("_\n");
            }
            itemT.GetChild(0).GetComponent<Text>().text = places.ToString();
            itemT.GetChild(1).GetComponent<Text>().text = scores.ToString();
            itemT.GetChild(2).GetComponent<Text>().text = idTexts.ToString();
            // The container's height is set to the first column's preferred height, so it grows
            // with the number of rows.
            Vector2 s = itemT.GetComponent<RectTransform>().sizeDelta;
            s.y = itemT.GetChild(0).GetComponent<Text>().preferredHeight;
            itemT.GetComponent<RectTransform>().sizeDelta = s;
        }
        else
        {
            // With an empty list, Loading stays visible and shows this message.
            Loading.GetComponentInChildren<Text>().text = "No data available!";
        }
    }
}
