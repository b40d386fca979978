using System;
using UnityEngine;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// The game's clock in Unix seconds: the wall time at boot plus Time.realtimeSinceStartup, so
    /// a host stepping the engine clock moves the game's time too. It never runs backwards, even
    /// across an engine restart within the process.
    /// </summary>
    public static class Clocks
    {
        private static long origin = -1;
        private static long last;

        public static long time
        {
            get
            {
                if (origin < 0)
                    OnBoot();
                var now = origin + (long)Time.realtimeSinceStartup;
                if (now > last)
                    last = now;
                return now;
            }
        }

        // Before any other start code, so the game never reads the clock of an earlier run.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnBoot()
        {
            origin = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), last) - (long)Time.realtimeSinceStartup;
        }

        /// <summary>
        /// A duration as its two largest units: "1d 02h", "1h 05m", "5m 03s", "12s" (negative → "0s").
        /// </summary>
        public static string SecToTime(long seconds)
        {
            if (seconds < 0)
                seconds = 0;
            var t = TimeSpan.FromSeconds(seconds);
            if (t.Days > 0)
                return string.Format("{0}d {1:00}h", t.Days, t.Hours);
            if (t.Hours > 0)
                return string.Format("{0}h {1:00}m", t.Hours, t.Minutes);
            if (t.Minutes > 0)
                return string.Format("{0}m {1:00}s", t.Minutes, t.Seconds);
            return string.Format("{0}s", t.Seconds);
        }

        /// <summary>
        /// A duration as a clock: "1:02:03" with hours, else "02:03" (negative → "00:00").
        /// </summary>
        public static string SecToTimeWithoutLetters(long seconds)
        {
            if (seconds < 0)
                seconds = 0;
            var hours = seconds / 3600;
            if (hours > 0)
                return string.Format("{0}:{1:00}:{2:00}", hours, seconds / 60 % 60, seconds % 60);
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
