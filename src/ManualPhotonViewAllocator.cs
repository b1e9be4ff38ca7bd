/*
 * Spawns a networked copy of Prefab with a manually allocated view id: the caller allocates the id
 * and sends it in a buffered RPC to everyone, late joiners included. Each client creates the
 * prefab 5 units above the last input hit and assigns that id. The prefab needs PhotonView and
 * OnClickDestroy components.
 */
using UnityEngine;
[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;


    public void AllocateManualPhotonView()
    {
        PhotonView photonView = gameObject.GetPhotonView();
        if (photonView == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        int manualViewId = PhotonNetwork.AllocateViewID();
        photonView.RPC("InstantiateRpc", PhotonTargets.AllBuffered, manualViewId);
    }


    [PunRPC]
    public void InstantiateRpc(int viewID)
    {
        GameObject myPrefab = Instantiate(Prefab, InputToEvent.inputHitPos + new Vector3(0, 5, 0), Quaternion.identity);

        PhotonView photonView = myPrefab.GetPhotonView();
        photonView.viewID = viewID;
        myPrefab.GetComponent<OnClickDestroy>().DestroyByRpc = true;
    }
}
