using UnityEngine;

/// <summary>
/// The lobby's connection: it connects to Photon when it starts if the menu asked for it.
/// </summary>
public class LobbyNetwork : MonoBehaviour
{
    public static bool AutoConnect;
    [SerializeField] private string GameVersion = "1";

    void Start()
    {
        if (AutoConnect)
        {
            PhotonNetwork.ConnectUsingSettings(GameVersion);
        }
    }
}
