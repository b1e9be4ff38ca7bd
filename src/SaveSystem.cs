/*
 * Each method hands its key and value straight to the matching PlayerPrefs call, so
 * MoneyPanelScript, PlayFabManager and SkinManager all read and write the same saved keys through
 * it.
 */
using UnityEngine;

/// <summary>
/// The saved progress (records, currencies, outfit, daily reward), kept in PlayerPrefs.
/// </summary>
public static class SaveSystem
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Writes PlayerPrefs changes to storage; until this runs they are held in memory, apart from
    /// the save Unity itself makes when the application quits normally.
    /// </summary>
    public static void SaveToDisk()
    {
        PlayerPrefs.Save();
    }
}
