using UnityEngine;

// The sound-effect and music switches, kept in PlayerPrefs (on by default).
public static class SoundManager
{
    public static bool sfx
    {
        get { return PlayerPrefs.GetInt("sfx", 1) != 0; }
    }

    public static bool music
    {
        get { return PlayerPrefs.GetInt("music", 1) != 0; }
    }

    public static void ToggleSound(bool _on)
    {
        PlayerPrefs.SetInt("sfx", _on ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void ToggleMusic(bool _on)
    {
        PlayerPrefs.SetInt("music", _on ? 1 : 0);
        PlayerPrefs.Save();
    }
}
