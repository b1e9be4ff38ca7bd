// Stand-in for Photon PUN's small types (Room, PhotonPlayer, RoomOptions, RPC parts): plain, one process, no network.
using System;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, AllBuffered }

/// <summary>The trailing argument of an RPC method; the game reads nothing from it.</summary>
public struct PhotonMessageInfo { }

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }

    internal PhotonPlayer(int id, string nickName) { ID = id; NickName = nickName; }
}

public class Room
{
    public string Name { get; private set; }
    public Hashtable CustomProperties { get; private set; }
    public int PlayerCount { get { return Players.Count; } }

    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal int LastActor = 1;     // the local player joins as actor 1, host-added players follow

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        CustomProperties = new Hashtable();
        if (options != null && options.CustomRoomProperties != null)
            foreach (var kv in options.CustomRoomProperties) CustomProperties[kv.Key] = kv.Value;
    }

    /// <summary>Merges the given properties and tells every live MonoBehaviour.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (var kv in propertiesToSet) CustomProperties[kv.Key] = kv.Value;
        UnityEngine.Host.Send("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }

    public override string ToString() { return "Room: '" + Name + "' " + PlayerCount + " players."; }
}

public class RoomOptions
{
    public Hashtable CustomRoomProperties;
}

public class TypedLobby { }
