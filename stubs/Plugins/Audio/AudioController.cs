// Stand-in for ClockStone Audio Toolkit's AudioController (global static class): plays nothing,
// keeps which audio ids are playing.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    private static readonly HashSet<string> playing = new HashSet<string>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void OnGameStart()
    {
        playing.Clear();
    }

    public static void Play(string audioID)
    {
        playing.Add(audioID);
    }

    public static void Play(string audioID, Transform parentObj)
    {
        playing.Add(audioID);
    }

    public static void Stop(string audioID)
    {
        playing.Remove(audioID);
    }

    public static bool IsPlaying(string audioID)
    {
        return playing.Contains(audioID);
    }
}
