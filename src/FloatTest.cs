/*
 * At start, stores 1 under myFloat through PlayerPrefsElite. If VerifyFloat accepts it, reads it
 * back with plain PlayerPrefs into newFloat and logs.
 */
using UnityEngine;

public class FloatTest : MonoBehaviour
{

    float myFloat;
    public float newFloat;

    // Use this for initialization
    void Start()
    {
        myFloat = 1;


        PlayerPrefsElite.SetFloat("myFloat", myFloat);

        if (PlayerPrefsElite.VerifyFloat("myFloat"))
        {
            newFloat = PlayerPrefs.GetFloat("myFloat");

            Debug.Log("myFloat return true");
        }
    }

}
