/*
 * Binds a label and a pair of events to an on/off setting saved through SaveSystem under
 * PlayerPrefname, using DefaultValue when nothing is saved. Start shows the current state. Toggle
 * flips it, saves it, fires the matching event, and for the "aim" key mirrors it into
 * ThirdPersonInput.onAim.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class ToggleGui : MonoBehaviour
{
    public int DefaultValue = 1;
    public Text text;
    public string Title;
    public string PlayerPrefname;
    [SerializeField] private UnityEvent OnEvent; 
    [SerializeField] private UnityEvent OffEvent;
    /// <summary>
    /// In the editor, fills in the label from a child Text when none is assigned.
    /// </summary>
    void OnValidate()
    {
        if (text == null)
        {
            text = GetComponentInChildren<Text>();
        }
    }
    void Start()
    {
        if (SaveSystem.GetInt(PlayerPrefname, DefaultValue) == 1)
        {
            text.text = Title + ": 开启";

        }
        else
        {
            text.text = Title + ": 关闭";
        }
    }
    public void Toggle()
    {

        // A stored 0 turns the setting on, and any other value turns it off.
        if (SaveSystem.GetInt(PlayerPrefname, DefaultValue) == 0)
        {
            text.text = Title + ": 开启";
            SaveSystem.SetInt(PlayerPrefname, 1);
            OnEvent.Invoke();
            if(PlayerPrefname == "aim")
            {
                CoverShooter.ThirdPersonInput.onAim = true;
            }
        }
        else
        {
            text.text = Title + ": 关闭";
            SaveSystem.SetInt(PlayerPrefname, 0);
            OffEvent.Invoke();
            if (PlayerPrefname == "aim")
            {
                CoverShooter.ThirdPersonInput.onAim = false;
            }
        }
    }
}
