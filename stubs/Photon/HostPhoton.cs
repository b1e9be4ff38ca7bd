// Stand-in for Photon's server side (other players, rooms) for the host part: plain, one process, no network.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Makes a room exist so that PhotonNetwork.JoinRoom(name) can enter it.</summary>
        public static void AddRoom(string name)
        {
            PhotonNetwork.Rooms[name] = new Room(name, null);
        }

        /// <summary>Another player joins the current room (actor numbers 2, 3, ...): OnPhotonPlayerConnected.</summary>
        public static PhotonPlayer AddPhotonPlayer(string nickName)
        {
            var r = PhotonNetwork.room;
            if (r == null) throw new System.InvalidOperationException("AddPhotonPlayer needs a room.");
            var p = new PhotonPlayer(++r.LastActor, nickName);
            r.Players.Add(p);
            Host.Send("OnPhotonPlayerConnected", p);
            return p;
        }

        /// <summary>The player leaves the current room: OnPhotonPlayerDisconnected.</summary>
        public static void RemovePhotonPlayer(PhotonPlayer player)
        {
            if (PhotonNetwork.room != null && PhotonNetwork.room.Players.Remove(player))
                Host.Send("OnPhotonPlayerDisconnected", player);
        }
    }
}
