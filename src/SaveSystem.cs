using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Typed values kept as text in PlayerPrefs; a key never set reads as the type's default.
/// </summary>
public static class SaveSystem
{
    public static T Get<T>(string key)
    {
        string text = PlayerPrefs.GetString(key);
        if (string.IsNullOrEmpty(text))
        {
            return default;
        }
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Set<T>(string key, T value)
    {
        PlayerPrefs.SetString(key, Convert.ToString(value, CultureInfo.InvariantCulture));
    }
}
