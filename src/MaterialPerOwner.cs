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
        // Updates only when ownership changes. An owner missing from PlayerIds gives index -1,
        // which is out of range.
        if (photonView.ownerId != assignedColorForUserId)
        {
            int idx = System.Array.IndexOf(PlayerRoomIndexing.instance.PlayerIds, photonView.ownerId);
            m_Renderer.material.color = FindObjectOfType<ColorPerPlayer>().Colors[idx];
            assignedColorForUserId = photonView.ownerId;
        }
    }
}
