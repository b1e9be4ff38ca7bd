using UnityEngine;

/// <summary>
/// The local player's network presence, made in the lobby and kept into the match; an online
/// match needs it.
/// </summary>
public class PlayerNetwork : MonoBehaviour
{
    public static PlayerNetwork Instance;

    void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
