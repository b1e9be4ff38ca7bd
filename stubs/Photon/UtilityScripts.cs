// Stand-in for Photon PUN's utility scripts (PlayerRoomIndexing, ColorPerPlayer, InputToEvent, OnClickDestroy): plain, one process, no network.
using System;
using UnityEngine;

namespace ExitGames.UtilityScripts
{
    /// <summary>The room's players in join order; instance is the one in the scene.</summary>
    public class PlayerRoomIndexing : MonoBehaviour
    {
        public static PlayerRoomIndexing instance;

        static PlayerRoomIndexing() { Host.Resetting += () => instance = null; }

        public int[] PlayerIds { get { return Array.ConvertAll(PhotonNetwork.playerList, p => p.ID); } }

        void Awake() { instance = this; }
    }

    /// <summary>A few distinct colours, one per room index.</summary>
    public class ColorPerPlayer : MonoBehaviour
    {
        public Color[] Colors = new Color[]
        {
            new Color(1f, 0f, 0f, 1f), new Color(0f, 0f, 1f, 1f), new Color(1f, 1f, 0f, 1f),
            new Color(0f, 1f, 0f, 1f), new Color(1f, 0f, 1f, 1f), new Color(0f, 1f, 1f, 1f),
        };
    }
}

/// <summary>Where the last click or touch hit the scene: set by the host part.</summary>
public class InputToEvent : MonoBehaviour
{
    public static Vector3 inputHitPos;

    static InputToEvent() { Host.Resetting += () => inputHitPos = Vector3.zero; }
}

/// <summary>Destroys its networked object when clicked; the game only sets how (DestroyByRpc).</summary>
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;
}
