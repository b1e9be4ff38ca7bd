/*
 * End-of-match screen, set up in OnEnable. It hides the listed objects, disables the crosshair and
 * shows one EndTexts entry. Bread-infection modes score the kill count against a per-difficulty
 * record; other modes rank the local player by death time, treat rank 0 as a win and raise a saved
 * win counter. Both paths add to the saved "wam" and "wax" totals, and the kill-cam starts 2.5
 * seconds later.
 */
using CoverShooter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndScreenGui : MonoBehaviour
{
    [SerializeField] GameObject[] Hides;
    public static int pcgcount;
    /// <summary>
    /// Index 1 is the infection result, 2 the win message, and 3 the placement result.
    /// </summary>
    [SerializeField] Transform[] EndTexts;
    [SerializeField] AudioClip WinGong;

    private void OnEnable()
    {
        foreach (GameObject g in Hides) g.SetActive(false);
        PlayerCounterGui gui = FindObjectOfType<PlayerCounterGui>();

        KillCounterGui kcg = FindObjectOfType<KillCounterGui>();

        foreach (Transform t in EndTexts) t.gameObject.SetActive(false);
        IngameManager.instance.Camera.IsCrosshairEnabled = false;

        if (GameModes.Breadinfection || GameModes.BreadinfectionParty)
        {

            int difficult = BotManager.instance.difficult;

            string[] diffString = new string[] { string.Empty, "容易", "中等的", "困难的", "专家", string.Empty, string.Empty, string.Empty };

            int record = SaveSystem.GetInt("infectonR" + difficult, 0);
            // Only a strictly higher count replaces the saved record; a tie leaves it unchanged.
            if (kcg.count > record)
            {
                SaveSystem.SetInt("infectonR" + difficult, kcg.count);
                Transform t = EndTexts[1];
                t.gameObject.SetActive(true);
                t.GetChild(0).GetComponent<Text>().text = "难度水平: " + diffString[difficult] + "\n祝贺 " + kcg.count + " 击败了!\n";
                t.GetChild(1).GetComponent<Text>().text = record + " 击败了!";
            }
            else
            {
                Transform t = EndTexts[1];
                t.gameObject.SetActive(true);

                t.GetChild(0).GetComponent<Text>().text = "难度水平: " + diffString[difficult] + "\n" + kcg.count + " 击败了!\n";
                t.GetChild(1).GetComponent<Text>().text = record + " 击败!";
            }


            // The reward rises with difficulty: 20 kills at difficulty 1 give 20 * 0.18 = 3.6,
            // adding 4 wam and 18 wax.
            float results = kcg.count * (0.15f + difficult * 0.03f);

            SaveSystem.SetInt("wam", SaveSystem.GetInt("wam") + Mathf.RoundToInt(results));
            SaveSystem.SetInt("wax", SaveSystem.GetInt("wax") + Mathf.RoundToInt(results * 5));

            GuiManager.instance.EndScreenHider();

        }
        else
        {

            int wintype = 0;
            int myRank = 0;


            // Death times keyed by player ID, compared with server timestamps below.
            Dictionary<int, int> times = IngameManager.instance.DeathTimes;

            int MyTime = 0;

            List<int> list = IngameManager.instance.PlayerIDs;

            int[] availableTimes = new int[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                int time;
                if (times.TryGetValue(list[i], out time))
                {
                    availableTimes[i] = time;
                }
                else
                {
                    // A player with no recorded death gets the current server time, so they sort
                    // after everyone who has died.
                    availableTimes[i] = PhotonNetwork.ServerTimestamp;
                }

                if (PhotonNetwork.player.ID == list[i])
                {
                    MyTime = availableTimes[i];
                }
            }
            System.Array.Sort(availableTimes);
            string debugString = string.Empty;
            for (int i = 0; i < availableTimes.Length; i++) debugString += availableTimes[i] + ", ";

            // myRank counts the sorted times above the local player's, scanning down from the end.
            // For times 100, 250, 400 and own time 250, the rank is 1, shown as "#2".
            for (int i = availableTimes.Length - 1; i >= 0; i--)
            {
                if (availableTimes[i] == MyTime) break;
                myRank++;
            }

            if (myRank == 0)
            {
                Instantiate(IngameManager.instance.WinGong);
                Transform t = EndTexts[2];
                t.gameObject.SetActive(true);
                t.GetChild(0).GetComponent<Text>().text = kcg.count + " 击败!";

                wintype = 5;

                // In Mode 5 and Mode 6 a win is counted only when isValidWin holds; any other mode
                // counts every win in the offline record.
                if (PlayerPrefs.GetInt("Mode", 1) == 5)
                {
                    if (IngameManager.instance.isValidWin)
                    {
                        SaveSystem.SetInt("multirecord", SaveSystem.GetInt("multirecord", 0) + 1);
                    }

                }
                else if (PlayerPrefs.GetInt("Mode", 1) == 6)
                {
                    if (IngameManager.instance.isValidWin)
                    {
                        SaveSystem.SetInt("playwfrecord", SaveSystem.GetInt("playwfrecord", 0) + 1);
                    }
                }
                else
                {
                    SaveSystem.SetInt("offlinerecord", SaveSystem.GetInt("offlinerecord", 0) + 1);
                }

                // Buffered to all players, so players who join the room later also receive the
                // winner's name.
                IngameManager.instance.GetComponent<PhotonView>().RPC("ShowWinner", PhotonTargets.AllBuffered, new object[] { PhotonNetwork.playerName });

                if (!PhotonNetwork.offlineMode)
                {
                    // Online, the winner's end screen stops catching raycasts so input reaches
                    // what lies behind it.
                    GetComponent<Image>().raycastTarget = false;
                }
            }
            else
            {
                GuiManager.instance.EndScreenHider();

                // Timestamps are in milliseconds. A loss after more than 60 seconds gives wintype
                // 2, or 3 when placed fourth or better.
                if (((PhotonNetwork.ServerTimestamp - IngameManager.instance.StartTime) / 1000f) > 60f)
                {
                    wintype = 2;
                    if (myRank + 1 <= 4)
                    {
                        wintype = 3;
                    }
                }


                Transform t = EndTexts[3];
                t.gameObject.SetActive(true);
                t.GetChild(0).GetComponent<Text>().text = "#" + (myRank + 1);
                t.GetChild(1).GetComponent<Text>().text = kcg.count + " 击败!";
            }


            if (PhotonNetwork.offlineMode)
            {
                // Integer division rounds down, so 5 kills give 2. A win with 5 kills
                // offline adds 2 + 5 = 7 wam and (5 + 5) * 10 = 100 wax.
                SaveSystem.SetInt("wam", SaveSystem.GetInt("wam") + Mathf.RoundToInt(kcg.count / 2) + wintype);
                SaveSystem.SetInt("wax", SaveSystem.GetInt("wax") + Mathf.RoundToInt((kcg.count + wintype) * 10f));
            }
            else
            {
                // Online kills count double: 3 kills with wintype 3 add 9 wam and 90 wax.
                SaveSystem.SetInt("wam", SaveSystem.GetInt("wam") + Mathf.RoundToInt(kcg.count * 2) + wintype);
                SaveSystem.SetInt("wax", SaveSystem.GetInt("wax") + Mathf.RoundToInt((kcg.count * 2 + wintype) * 10f));
            }
        }

        StartCoroutine(KillCamdelay());
    }

    /// <summary>
    /// Waits Delay seconds, then loads the scene named by LoadLevel.
    /// </summary>
    IEnumerator delayedReset()
    {
        yield return new WaitForSeconds(Delay);
        SceneManager.LoadScene(LoadLevel);
    }

    /// <summary>
    /// Turns on the kill-cam 2.5 seconds after the end screen is enabled.
    /// </summary>
    IEnumerator KillCamdelay()
    {
        yield return new WaitForSeconds(2.5f);
        IngameManager.instance.KillCamOn();
    }

    public int Delay = 6;
    public string LoadLevel = "Menu";

    public void Reset()
    {
        SceneManager.LoadScene("Reset");
    }

    public void Menu()
    {

        // Clears the saved showAds flag, then leaves the room and disconnects before loading scene
        // 0.
        PlayerPrefs.SetInt("showAds", 0);

        PhotonNetwork.LeaveRoom(true);
        PhotonNetwork.Disconnect();

        PhotonNetwork.LoadLevel(0);
    }
}
