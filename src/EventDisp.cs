/*
 * Keeps the last awakened instance in a static field; ShowEvent clones an active text prefab under
 * it and places each new message first.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventDisp : MonoBehaviour
{
    [SerializeField] GameObject TextPref;
    public static EventDisp instance;
    private void Awake()
    {
        instance = this;
    }

    public void ShowEvent(string text)
    {
        GameObject t = Instantiate(TextPref, transform);
        t.SetActive(true);
        t.transform.SetAsFirstSibling();
        t.GetComponent<Text>().text = text;

    }
}
