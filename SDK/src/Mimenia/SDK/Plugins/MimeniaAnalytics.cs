using System.Collections.Generic;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.Plugins
{
    /// <summary>
    /// The game's own analytics. Events are kept here, in the order logged, with the game time and
    /// the player they belong to; nothing is sent to a server.
    /// </summary>
    public static class MimeniaAnalytics
    {
        public class Event
        {
            public AnalyticsTag Tag;
            public object[] Args;
            public long Time;
            public string Player;
        }

        /// <summary>Oldest events are dropped beyond this many.</summary>
        private const int MaxEvents = 1000;

        public static readonly List<Event> Events = new List<Event>();

        private static string playerId = string.Empty;

        // Each start of the game is a new session, with no player until one is loaded.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnGameStart()
        {
            playerId = string.Empty;
        }

        public static void Log(AnalyticsTag _tag, params object[] _args)
        {
            if (Events.Count >= MaxEvents)
                Events.RemoveAt(0);
            Events.Add(new Event { Tag = _tag, Args = _args, Time = Clocks.time, Player = playerId });
        }

        /// <summary>
        /// Ties the session to the loaded player; events logged while loading get the player too.
        /// </summary>
        public static void OnPlayerLoaded()
        {
            playerId = Mimenia.SDK.Player.Current.IMEI;
            foreach (Event e in Events)
            {
                if (string.IsNullOrEmpty(e.Player))
                    e.Player = playerId;
            }
        }
    }
}
