using System;
using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;

/// <summary>
/// Localised texts. Each language is a data file Resources/Localization/&lt;LanguageCode&gt;.json, a
/// JSON object of key → text. A key missing in the current language is looked up in English,
/// then the key itself is shown. The chosen language is kept in PlayerPrefs ("language").
/// </summary>
public static class Language
{
    private const string PrefsKey = "language";

    private static Dictionary<string, string> current;
    private static Dictionary<string, string> fallback;
    private static LanguageCode currentLanguage;

    public static LanguageCode CurrentLanguage
    {
        get
        {
            EnsureLoaded();
            return currentLanguage;
        }
    }

    /// <summary>
    /// The text of key in the current language, formatted with args when given.
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        if (key == null)
            return string.Empty;

        EnsureLoaded();
        string text;
        if (!current.TryGetValue(key, out text) && !fallback.TryGetValue(key, out text))
            text = key;

        if (args == null || args.Length == 0)
            return text;
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            UnityEngine.Debug.LogWarning("Language: text of '" + key + "' does not fit its arguments");
            return text;
        }
    }

    /// <summary>
    /// Makes code the current language, remembers it and loads its texts.
    /// </summary>
    public static void SwitchLanguage(LanguageCode code)
    {
        currentLanguage = code;
        PlayerPrefs.SetString(PrefsKey, code.ToString());
        Load();
    }

    // Each start reads the chosen language again from PlayerPrefs.
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void OnBoot()
    {
        current = null;
    }

    private static void EnsureLoaded()
    {
        if (current != null)
            return;

        LanguageCode saved;
        currentLanguage = Enum.TryParse(PlayerPrefs.GetString(PrefsKey, LanguageCode.EN.ToString()), out saved) ? saved : LanguageCode.EN;
        Load();
    }

    private static void Load()
    {
        fallback = Read(LanguageCode.EN);
        current = currentLanguage == LanguageCode.EN ? fallback : Read(currentLanguage);
    }

    private static Dictionary<string, string> Read(LanguageCode code)
    {
        var result = new Dictionary<string, string>();
        var asset = UnityEngine.Resources.Load<TextAsset>("Localization/" + code);
        if (asset == null)
            return result;

        foreach (var pair in JSONHelper.Parse(asset.text))
            result[pair.Key] = pair.Value != null ? pair.Value.Cast(string.Empty) : string.Empty;
        return result;
    }
}
