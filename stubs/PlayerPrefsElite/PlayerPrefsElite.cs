// Stand-in for the PlayerPrefsElite asset: plain, a keyed hash (HMAC-SHA256) kept beside each value in PlayerPrefs and checked on reading.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class PlayerPrefsElite
{
    static readonly byte[] secret = Encoding.UTF8.GetBytes("PlayerPrefsElite stand-in key");
    const string HashSuffix = "_elite";

    static string Hash(string key, string value)
    {
        using (var h = new HMACSHA256(secret))
            return Convert.ToHexString(h.ComputeHash(Encoding.UTF8.GetBytes(key + "\n" + value)));
    }

    static string Text(float value) { return value.ToString("R", CultureInfo.InvariantCulture); }

    /// <summary>Keeps only the hash of value under key.</summary>
    public static void Encrypt(string key, string value)
    {
        PlayerPrefs.SetString(key, Hash(key, value));
    }

    /// <summary>True when value is the one that Encrypt kept under key.</summary>
    public static bool CompareEncrypt(string key, string value)
    {
        return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key) == Hash(key, value);
    }

    /// <summary>Sets the float as PlayerPrefs does, with its hash beside it.</summary>
    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.SetString(key + HashSuffix, Hash(key, Text(value)));
    }

    /// <summary>True when the float under key is the one that SetFloat wrote (not changed outside).</summary>
    public static bool VerifyFloat(string key)
    {
        return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key + HashSuffix, "") == Hash(key, Text(PlayerPrefs.GetFloat(key)));
    }
}
