using UnityEngine;

// The sound-effect and music switches, kept in PlayerPrefs (on by default) and handed to the audio
// plug-in at each start and on each switch.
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

    [RuntimeInitializeOnLoadMethod]
    private static void OnStart()
    {
        AudioController.MuteSound(!sfx);
        AudioController.EnableMusic(music);
    }

    public static void ToggleSound(bool _on)
    {
        PlayerPrefs.SetInt("sfx", _on ? 1 : 0);
        PlayerPrefs.Save();
        AudioController.MuteSound(!_on);
    }

    public static void ToggleMusic(bool _on)
    {
        PlayerPrefs.SetInt("music", _on ? 1 : 0);
        PlayerPrefs.Save();
        AudioController.EnableMusic(_on);
    }
}
