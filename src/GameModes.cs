using UnityEngine;

/// <summary>
/// The zombie infection modes, read from the "Mode" pref: 10 is "僵尸感染" and 11 "僵尸感染（朋友）" in
/// MainScript's list.
/// </summary>
public static class GameModes
{
    public static bool Breadinfection
    {
        get { return PlayerPrefs.GetInt("Mode", 1) == 10; }
    }

    public static bool BreadinfectionParty
    {
        get { return PlayerPrefs.GetInt("Mode", 1) == 11; }
    }
}
