/*
 * Applies 10 damage per trigger entry to the owner of any entering object that has a PhotonView.
 * Only the master client acts, so the hit is applied by one client.
 */
using UnityEngine;
using Photon;


public class ToxicArea : UnityEngine.MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        PhotonView player = other.GetComponent<PhotonView>();
        if (player != null)
        {
            PlayerManagement.Instance.ModifyHealth(player.owner, -10);
        }
    }


}
