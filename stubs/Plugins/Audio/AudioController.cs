// Stand-in for ClockStone Audio Toolkit's AudioController (global static class): plays nothing,
// keeps which audio ids are playing and the sound and music switches; while sound is muted no
// sound plays, and while music is disabled no music plays (nothing here plays music).
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    private static readonly HashSet<string> playing = new HashSet<string>();
    private static bool soundMuted;
    private static bool musicEnabled = true;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void OnGameStart()
    {
        playing.Clear();
        soundMuted = false;
        musicEnabled = true;
    }

    public static void Play(string audioID)
    {
        if (!soundMuted)
            playing.Add(audioID);
    }

    public static void Play(string audioID, Transform parentObj)
    {
        Play(audioID);
    }

    public static void Stop(string audioID)
    {
        playing.Remove(audioID);
    }

    public static bool IsPlaying(string audioID)
    {
        return playing.Contains(audioID);
    }

    public static void MuteSound(bool mute)
    {
        soundMuted = mute;
    }

    public static void EnableMusic(bool enable)
    {
        musicEnabled = enable;
    }

    public static bool IsMusicEnabled()
    {
        return musicEnabled;
    }
}
