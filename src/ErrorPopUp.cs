/*
 * Message popup: Show loads the ErrorPopUp prefab from Resources, instantiates it and sets its
 * text; PressOk destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorPopUp : MonoBehaviour
{
    [SerializeField] Text Text;
    public void Set(string text)
    {
        Text.text = text;
    }

    public void PressOk()
    {
        Destroy(gameObject);
    }

    public static void Show(string text)
    {
        ((GameObject)Instantiate(Resources.Load("ErrorPopUp"))).GetComponent<ErrorPopUp>().Set(text);
    }
}
