/*
 * Lobby-scene canvas manager reachable through a static Instance set in Awake. On first launch,
 * detected by the missing "inventory0" key, Awake stores each starting weapon id as an inventory
 * slot, then unlocks and shows the cursor through the ControlFreak2 cursor wrapper. Back returns
 * to the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ControlFreak2;
public class MainCanvasManager : MonoBehaviour
{
    public static MainCanvasManager Instance;
    [SerializeField]
    private LobbyCanvas _lobbyCanvas;
    public LobbyCanvas LobbyCanvas => _lobbyCanvas;

    [SerializeField]
    private CurrentRoomCanvas _currentRoomCanvas;
    public CurrentRoomCanvas CurrentRoomCanvas => _currentRoomCanvas;

    public void Back()
    {
        SceneManager.LoadScene("Menu");
    }


    void Awake()
    {
        Instance = this;

        if (!PlayerPrefs.HasKey("inventory" + 0))
        {
            for (int i = 0; i < MenuScript.FirstStartWeapons.Length; i++)
            {
                PlayerPrefs.SetInt("inventory" + i, MenuScript.FirstStartWeapons[i]);
            }
        }
        CFCursor.lockState = CursorLockMode.None;
        CFCursor.visible = true;
    }
    void Start()
    {

    }
}
