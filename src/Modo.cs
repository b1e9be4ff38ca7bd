/*
 * Steps through numbered test setups across reloads of the Western scene. The static count
 * survives each reload; Start shows it, runs its UnityEvent and applies special cases, and
 * PressModo advances it. Update sets spawned ramps to the material for the current step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
public class Modo : MonoBehaviour
{
    /// <summary>
    /// Current step; it persists across scene loads.
    /// </summary>
    static int count = 0;
    Text text;
    public UnityEvent[] unityEvents;
    public Mesh[] ReplaceMeshes;
    public Material[] mati;
    public GameObject[] Hider;
    public GameObject Canvas;
    bool cbool = true;
    private float timer = 3;
    List<Transform> marvolt = new List<Transform>();
    void Start()
    {
        Debug.LogError("dsdsd" + Camera.main.renderingPath);
        text = GetComponentInChildren<Text>();
        text.text = "Modo: " + count;
        // PressModo only reloads while count is within unityEvents, so this index stays valid.
        unityEvents[count].Invoke();
        if (count == 9)
        {
            foreach (var item in Hider)
            {
                if (item)
                    item.SetActive(false);
            }
        }
        // Steps 13 to 15 change the main camera's rendering path.
        if (count == 13)
        {
            Camera.main.renderingPath = RenderingPath.DeferredShading;
        }
        if (count == 14)
        {
            Camera.main.renderingPath = RenderingPath.DeferredLighting;
        }
        if (count == 15)
        {
            Camera.main.renderingPath = RenderingPath.VertexLit;
        }
    }
    public void PressModo()
    {
        count++;
        if (count >= unityEvents.Length)
        {
            text.text = "Modo: Fin";
        }
        else
        {
            SceneManager.LoadScene("Western");
        }
    }
    void Update()
    {
        // Each ramp gets its second child's material set once per scene, tracked in marvolt; mati
        // needs an entry for every step above zero.
        if (count != 0)
            foreach (var item in FindObjectsOfType<BuildObjScript>())
            {
                var t = item.transform;
                if (t.name == "Ramp(Clone)")
                {
                    if (!marvolt.Contains(t))
                    {
                        t.GetChild(1).GetComponent<Renderer>().sharedMaterial = mati[count];

                        marvolt.Add(t);
                    }
                }
            }
    }
}
