/*
 * Keeps a static kill count and shows it in a text label; Add, Del and Reset change the count on
 * the stored instance and rewrite the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillCounterGui : MonoBehaviour {
    private static KillCounterGui instance;
    public GameObject NewRecord;
    public int count;
    public Text ModeText;
    private bool isMode3;
    private int lastRecord;
    [SerializeField]
    private Text text;
    void Awake () {
        instance = this;
    }
    public static void Add()
    {
        // Only Add searches the scene when no instance is stored, so Reset and Del depend on Awake
        // having run.
        if (!instance)
        {
            instance = FindObjectOfType<KillCounterGui>();
        }
        instance.count++;
        instance.text.text = instance.count.ToString();
    }
    public static void Reset()
    {
        instance.count = 0;
        instance.text.text = instance.count.ToString();
    }
    public static void Del()
    {
        // The count is not clamped, so calling Del at 0 shows -1.
        instance.count--;
        instance.text.text = instance.count.ToString();
    }

    void Update()
    {

    }
}
