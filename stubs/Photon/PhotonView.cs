// Stand-in for Photon PUN's PhotonView and Photon.MonoBehaviour: plain, one process, no network.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A networked object's identity: its view ID, owner, spawn data; RPCs run on its own GameObject at once.</summary>
public class PhotonView : MonoBehaviour
{
    public int ownerId;
    public int viewIdField;
    public object[] instantiationData;

    /// <summary>Setting it also sets the owner from the ID's range (ID / 1000), as in PUN.</summary>
    public int viewID
    {
        get { return viewIdField; }
        set { ownerId = value / PhotonNetwork.MAX_VIEW_IDS; viewIdField = value; }
    }

    public PhotonPlayer owner
    {
        get { return System.Array.Find(PhotonNetwork.playerList, p => p.ID == ownerId); }
    }

    public bool isMine
    {
        get
        {
            return PhotonNetwork.offlineMode || ownerId == PhotonNetwork.player.ID
                || (ownerId == 0 && PhotonNetwork.isMasterClient);
        }
    }

    public void TransferOwnership(int newOwnerId) { ownerId = newOwnerId; }
    public void TransferOwnership(PhotonPlayer newOwner) { TransferOwnership(newOwner.ID); }

    /// <summary>
    /// Calls the [PunRPC] method of that name on this GameObject's components now, unless the
    /// targets leave out the local player; buffered targets are kept in PhotonNetwork.BufferedRpcs.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        parameters = parameters ?? new object[0];
        if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered || target == PhotonTargets.AllBufferedViaServer)
            PhotonNetwork.BufferedRpcs.Add(new PhotonNetwork.BufferedRpc { View = this, Method = methodName, Args = parameters });
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;

        var info = new PhotonMessageInfo(PhotonNetwork.player, this, PhotonNetwork.ServerTimestamp / 1000.0);
        var withInfo = new List<object>(parameters) { info }.ToArray();
        bool called = false;
        foreach (var mb in GetComponents<MonoBehaviour>())
        {
            var m = PhotonNetwork.FindMethod(mb.GetType(), methodName, x =>
            {
                var p = x.GetParameters();
                return x.IsDefined(typeof(PunRPC), true) && (p.Length == parameters.Length
                    || (p.Length == withInfo.Length && p[p.Length - 1].ParameterType == typeof(PhotonMessageInfo)));
            });
            if (m == null) continue;
            m.Invoke(mb, m.GetParameters().Length == parameters.Length ? parameters : withInfo);
            called = true;
        }
        if (!called)
            Debug.LogError("PhotonView with ID " + viewID + " has no [PunRPC] method \"" + methodName + "\" taking " + parameters.Length + " argument(s).");
    }
}

public static class PhotonViewExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

namespace Photon
{
    /// <summary>A MonoBehaviour with the PhotonView of its GameObject.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}
