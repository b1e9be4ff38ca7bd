/*
 * Shows the tutorial text for the saved Mode (default 1), or removes itself when that entry is
 * empty. DestroyG lets a UI event remove it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public string[] TutorialTexts;
    // Start is called before the first frame update
    void Start()
    {
        if (TutorialTexts[PlayerPrefs.GetInt("Mode", 1)]==string.Empty)
        {
            Destroy(gameObject);
        }
        else
        {
            GetComponent<Text>().text = TutorialTexts[PlayerPrefs.GetInt("Mode", 1)];
        }
    }

    public void DestroyG()
    {
        Destroy(gameObject);
    }
}
