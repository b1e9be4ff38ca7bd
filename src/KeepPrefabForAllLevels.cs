/*
 * Creates one persistent SecureKeysManager from the prefab, but only if no object with that name
 * already exists.
 */
using UnityEngine;
public class KeepPrefabForAllLevels : MonoBehaviour
{
    public Transform SecureKeysManager;
    void Awake()
    {
        if (GameObject.Find("SecureKeysManager") == null)
        {
            Transform sk = Instantiate(SecureKeysManager, Vector3.zero, Quaternion.identity);
            // Renaming drops the "(Clone)" suffix, so the Find check matches this object on later
            // loads.
            sk.name = "SecureKeysManager";
            DontDestroyOnLoad(sk.gameObject);
        }
    }
}
