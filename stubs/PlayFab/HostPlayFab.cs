// Stand-in host part for PlayFab (not PlayFab's API): the leaderboards that the PlayFab stand-in answers from.
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>The PlayFab leaderboards by statistic name (any order; the service sorts them).</summary>
        public static Dictionary<string, List<PlayerLeaderboardEntry>> PlayFabLeaderboards => global::PlayFab.PlayFabClientAPI.Boards;
    }
}
