/*
 * Counts kills and deaths per integer id in two dictionaries. SendKill and SendDeath broadcast an
 * RPC through the attached PhotonView to all clients, the sender included, and each client counts
 * the event locally in AddKill or AddDeath. The first event for an id adds that id with a count of
 * 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class KillAndDeathCounter : MonoBehaviour
{
    public static KillAndDeathCounter instance;
    /// <summary>
    /// This is fetched in Awake, so a PhotonView must be on the same object before SendKill or
    /// SendDeath is called.
    /// </summary>
    PhotonView photonView;
    public Dictionary<int, int> Kills = new Dictionary<int, int>();
    public Dictionary<int, int> Death = new Dictionary<int, int>();

    void Awake()
    {
        instance = this;
        photonView = GetComponent<PhotonView>();
    }

    [PunRPC]
    public void AddKill(int id)
    {
        if (Kills.ContainsKey(id))
        {
            Kills[id]++;
        }
        else
        {
            Kills.Add(id, 1);
        }
    }

    [PunRPC]
    public void AddDeath(int id)
    {
        if (Death.ContainsKey(id))
        {
            Death[id]++;
        }
        else
        {
            Death.Add(id, 1);
        }
    }

    public void SendKill(int id)
    {
        photonView.RPC("AddKill", PhotonTargets.All, id);
    }
    public void SendDeath(int id)
    {
        photonView.RPC("AddDeath", PhotonTargets.All, id);
    }
}
