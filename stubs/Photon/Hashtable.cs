// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: plain, one process, no network.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table: a dictionary where a missing key reads null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }
}
