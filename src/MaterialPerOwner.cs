using ExitGames.UtilityScripts;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class MaterialPerOwner : Photon.MonoBehaviour
{
    int assignedColorForUserId;
    Renderer m_Renderer;

    // Use this for initialization
    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Updates only when ownership changes. An owner not yet in PlayerIds is tried again
        // next frame.
        if (photonView.ownerId != assignedColorForUserId)
        {
            int idx = System.Array.IndexOf(PlayerRoomIndexing.instance.PlayerIds, photonView.ownerId);
            if (idx < 0) return;
            m_Renderer.material.color = FindObjectOfType<ColorPerPlayer>().Colors[idx];
            assignedColorForUserId = photonView.ownerId;
        }
    }
}
