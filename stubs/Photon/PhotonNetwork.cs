// Stand-in for Photon PUN's PhotonNetwork: plain, one process, no network.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The server in one process: the local player is the only real one; rooms and other players are
/// what the host part adds (HostPhoton.cs). Callbacks are sent at once to every live MonoBehaviour.
/// </summary>
public static class PhotonNetwork
{
    /// <summary>An RPC kept for players that join later.</summary>
    public class BufferedRpc
    {
        public PhotonView View;
        public string Method;
        public object[] Args;
    }

    static bool offline, online;
    static int lastViewSubId;
    internal static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();
    public static readonly List<BufferedRpc> BufferedRpcs = new List<BufferedRpc>();

    public static Room room { get; private set; }
    public static PhotonPlayer player { get; private set; }

    static PhotonNetwork()
    {
        Host.Resetting += Reset;
        Reset();
    }

    static void Reset()
    {
        offline = online = false;
        lastViewSubId = 0;
        Rooms.Clear();
        BufferedRpcs.Clear();
        room = null;
        player = new PhotonPlayer(-1, "");
    }

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            offline = value;
            if (!value) LeaveQuietly();
        }
    }

    public static bool connected { get { return offline || online; } }
    public static bool isMasterClient { get { return room != null; } }
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static PhotonPlayer[] playerList { get { return room != null ? room.Players.ToArray() : new PhotonPlayer[0]; } }

    /// <summary>The stand-in server clock in ms: the engine's time.</summary>
    public static int ServerTimestamp { get { return (int)(Time.time * 1000); } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        online = true;
        Host.Send("OnConnectedToMaster");
        return true;
    }

    public static void Disconnect()
    {
        bool was = connected;
        offline = online = false;
        LeaveQuietly();
        if (was) Host.Send("OnDisconnectedFromPhoton");
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
    {
        if (!connected || room != null) return false;
        var r = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions);
        Rooms[r.Name] = r;
        Enter(r);
        Host.Send("OnJoinedRoom");
        return true;
    }

    /// <summary>False when not connected; an unknown room fails later with OnPhotonJoinRoomFailed.</summary>
    public static bool JoinRoom(string roomName)
    {
        if (!connected || room != null) return false;
        Room r;
        if (!Rooms.TryGetValue(roomName, out r))
        {
            Host.Send("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
            return true;
        }
        Enter(r);
        Host.Send("OnJoinedRoom");
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null) return false;
        LeaveQuietly();
        Host.Send("OnLeftRoom");
        return true;
    }

    static void Enter(Room r)
    {
        room = r;
        player.ID = 1;
        r.Players.Insert(0, player);
    }

    static void LeaveQuietly()
    {
        if (room != null) room.Players.Remove(player);
        room = null;
        player.ID = -1;
        BufferedRpcs.Clear();
    }

    public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }
    public static void LoadLevel(int levelNumber) { SceneManager.LoadScene(levelNumber); }

    /// <summary>A new view ID in the local player's range (ID * 1000 + n).</summary>
    public static int AllocateViewID()
    {
        return Math.Max(player.ID, 0) * 1000 + (++lastViewSubId);
    }

    /// <summary>A copy of Resources' prefab; its PhotonViews get a new ID, the local owner and the data before Awake.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab \"" + prefabName + "\" in Resources.");
            return null;
        }
        return Object.InstantiateWith(prefab, position, rotation, go =>
        {
            foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.viewID = AllocateViewID();
                view.ownerId = player.ID;
                view.instantiationData = data;
            }
        });
    }

    public static void Destroy(PhotonView targetView) { Destroy(targetView.gameObject); }

    public static void Destroy(GameObject targetGo)
    {
        BufferedRpcs.RemoveAll(b => b.View == null || b.View.gameObject == targetGo);
        Object.Destroy(targetGo);
    }

    internal static MethodInfo FindMethod(Type t, string name, Func<MethodInfo, bool> fits)
    {
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && fits(m)) return m;
        return null;
    }
}
