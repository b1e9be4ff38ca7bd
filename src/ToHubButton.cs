/*
 * Draws a persistent exit button in the bottom-right corner of every scene except build index 0.
 * Clicking it disconnects from Photon and loads scene 0. The first instance survives scene loads,
 * and copies found in later scenes destroy themselves in Awake.
 */
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

//called to exit from the map to hub scene

public class ToHubButton : UnityEngine.MonoBehaviour
{
    public Texture2D ButtonTexture;
    private Rect ButtonRect;


    private static ToHubButton instance;
    /// <summary>
    /// Searches the scene for a ToHubButton only while none is cached.
    /// </summary>
    public static ToHubButton Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ToHubButton)) as ToHubButton;
            }

            return instance;
        }
    }
    public void Awake()
    {
        if ((Instance != null) && Instance != this) //deleteing from other maps
        {
            Destroy(gameObject);
        }
    }

    public void Start()
    {
        // Without a texture the object is deactivated instead of kept across loads, since OnGUI
        // reads the texture's size.
        if (ButtonTexture == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }


    }



    public void OnGUI()//setting the positions for the exit button
    {
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            // The button is the texture plus 4 pixels in each direction; for example, a 64x32
            // texture on a 1920x1080 screen gives Rect(1852, 1044, 68, 36).
            var w = ButtonTexture.width + 4;
            var h = ButtonTexture.height + 4;
            ButtonRect = new Rect(Screen.width - w, Screen.height - h, w, h);
            if (GUI.Button(ButtonRect, ButtonTexture, GUIStyle.none)) //showing on screen
            {

                PhotonNetwork.Disconnect();
                SceneManager.LoadScene(0); ////loading main scene

            }
        }

    }

}
