/*
 * Each time it is enabled, shows Unlock and hides Lock when id is 0 or the saved key "emoji" plus
 * id exists, and the reverse otherwise.
 */
using UnityEngine.SceneManagement;
using UnityEngine;


public class EmoticonPackButton : MonoBehaviour
{

    [SerializeField] int id;
    [SerializeField] GameObject Unlock, Lock;

    public void OnEnable()
    {
        if (id == 0 || SaveSystem.HasKey("emoji" + id))
        {
            Unlock.SetActive(true);
            Lock.SetActive(false);
        }
        else
        {
            Unlock.SetActive(false);
            Lock.SetActive(true);
        }
    }
}
