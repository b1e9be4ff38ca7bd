using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Keeps the leaderboard (top 10 and top 100 of StatisticName) fetched from PlayFab and hands it to
/// the open LeaderSpawn panel: when it starts, and again when a saved record named in syncRecords
/// changes.
/// </summary>
public class PlayFabManager : MonoBehaviour
{
    public static PlayFabManager instatiate;

    /// <summary>
    /// A saved record (Name, the pref key) and the PlayFab statistics it feeds: summed ones and
    /// maximum ones. LeaderSpawn lists these statistics for its PrefName.
    /// </summary>
    [System.Serializable]
    public class SyncRecord
    {
        public string Name;
        public string[] SumRecords = new string[0];
        public string[] MaximumRecords = new string[0];
    }

    public SyncRecord[] syncRecords = new SyncRecord[0];
    /// <summary>True from a change of a synced record until the next leaderboard arrives.</summary>
    public bool PlayerDataChanged;
    public List<PlayerLeaderboardEntry> currentTop10LB = new List<PlayerLeaderboardEntry>();
    public List<PlayerLeaderboardEntry> currentTop100LB = new List<PlayerLeaderboardEntry>();
    [SerializeField] private string StatisticName = "online weekly";
    private bool loaded;
    private LeaderSpawn handed, seen;

    void Awake()
    {
        instatiate = this;
    }

    void Start()
    {
        StartCoroutine(Refresh());
    }

    IEnumerator Refresh()
    {
        while (true)
        {
            CheckRecords();
            GetLeaderboards();
            while (!CheckRecords())
            {
                // A panel opened since the last hand gets the boards already loaded, one frame
                // later so that its Start (which shows "Loading...") has run.
                LeaderSpawn ls = LeaderSpawn.instatiate;
                if (loaded && ls != handed && ls && ls.isActiveAndEnabled)
                {
                    if (seen == ls)
                    {
                        Hand();
                    }
                    seen = ls;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Compares each synced record with the value last seen (kept as "PF" + Name); a change marks
    /// PlayerDataChanged.
    /// </summary>
    bool CheckRecords()
    {
        bool changed = false;
        foreach (SyncRecord s in syncRecords)
        {
            int value = SaveSystem.GetInt(s.Name, 0);
            if (PlayerPrefs.GetInt("PF" + s.Name, -1) != value)
            {
                PlayerPrefs.SetInt("PF" + s.Name, value);
                changed = true;
            }
        }
        if (changed)
        {
            PlayerDataChanged = true;
        }
        return changed;
    }

    void GetLeaderboards()
    {
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = StatisticName, StartPosition = 0, MaxResultsCount = 10 }, top10 =>
        {
            PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = StatisticName, StartPosition = 0, MaxResultsCount = 100 }, top100 =>
            {
                currentTop10LB = top10.Leaderboard;
                currentTop100LB = top100.Leaderboard;
                loaded = true;
                PlayerDataChanged = false;
                Hand();
            }, OnError);
        }, OnError);
    }

    void Hand()
    {
        LeaderSpawn ls = LeaderSpawn.instatiate;
        if (ls && ls.isActiveAndEnabled)
        {
            handed = ls;
            ls.GetScore();
        }
    }

    void OnError(PlayFabError error)
    {
        Debug.LogError(error.ErrorMessage);
    }
}
