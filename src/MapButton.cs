/*
 * Saves the chosen map id, leaves any Photon session and loads the Western scene offline.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapButton : MonoBehaviour
{
    public int id;
    public void Press()
    {
        PlayerPrefs.SetInt("CurrentMap", id);
        PhotonNetwork.Disconnect();
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.LoadLevel("Western");
    }
}
