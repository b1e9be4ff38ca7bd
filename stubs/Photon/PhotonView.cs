// Stand-in for Photon PUN's PhotonView and Photon.MonoBehaviour: plain, one process, no network.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A networked object's identity: its view ID, owner, spawn data; RPCs run on its own GameObject at once.</summary>
public class PhotonView : MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public object[] instantiationData;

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
    /// Calls the [PunRPC] method of that name on this GameObject's components now; buffered
    /// calls are also kept in PhotonNetwork.BufferedRpcs.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        parameters = parameters ?? new object[0];
        if (target == PhotonTargets.AllBuffered)
            PhotonNetwork.BufferedRpcs.Add(new PhotonNetwork.BufferedRpc { View = this, Method = methodName, Args = parameters });

        var withInfo = new List<object>(parameters) { new PhotonMessageInfo() }.ToArray();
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
