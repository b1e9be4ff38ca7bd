// Stand-in for PlayFab's client SDK (PlayFab), a sign-in and leaderboard service: plain, it answers from the entries that the host part gives it.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab.ClientModels
{
    public class PlayerLeaderboardEntry
    {
        public int Position;
        public string DisplayName;
        public string PlayFabId;
        public int StatValue;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard = new List<PlayerLeaderboardEntry>();
    }
}

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        internal static readonly Dictionary<string, List<PlayerLeaderboardEntry>> Boards = new Dictionary<string, List<PlayerLeaderboardEntry>>();
        static PlayFabClientAPI() { UnityEngine.Host.Resetting += () => Boards.Clear(); }

        /// <summary>
        /// Answers at once: the statistic's entries by StatValue descending, numbered from 0, from
        /// StartPosition, at most MaxResultsCount (100 when unset).
        /// </summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var all = new List<PlayerLeaderboardEntry>();
            List<PlayerLeaderboardEntry> board;
            if (Boards.TryGetValue(request.StatisticName, out board)) all.AddRange(board);
            all.Sort((a, b) => b.StatValue.CompareTo(a.StatValue));
            var result = new GetLeaderboardResult();
            int max = request.MaxResultsCount ?? 100;
            for (int i = request.StartPosition; i < all.Count && result.Leaderboard.Count < max; i++)
                result.Leaderboard.Add(new PlayerLeaderboardEntry { Position = i, DisplayName = all[i].DisplayName, PlayFabId = all[i].PlayFabId, StatValue = all[i].StatValue });
            resultCallback(result);
        }
    }
}
