using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Progress of every tutorial by SavegameKey (runs begun, stage of an unfinished run), kept in
    /// the player save under "tut".
    /// </summary>
    public static class Tutorials
    {
        /// <summary>The tutorial and its run number (1 for the first run).</summary>
        public static event Action<Tutorial, int> OnBegin;
        public static event Action<Tutorial, int> OnEnd;

        private class Progress
        {
            public int Runs;
            public int Stage = -1;
        }

        private static readonly Dictionary<string, Progress> progress = new Dictionary<string, Progress>();

        [RuntimeInitializeOnLoadMethod]
        private static void Subscribe()
        {
            progress.Clear();
            PlayerData.SerializationSubscribe<JsonObject>("tut", Serialize, Deserialize);
        }

        private static Progress Get(Tutorial _tutorial)
        {
            Progress p;
            if (!progress.TryGetValue(_tutorial.SavegameKey, out p))
                progress[_tutorial.SavegameKey] = p = new Progress();
            return p;
        }

        /// <summary>
        /// True once a run of the tutorial has reached its end, until a new run begins.
        /// </summary>
        public static bool IsFinished(Tutorial _tutorial)
        {
            Progress p;
            return progress.TryGetValue(_tutorial.SavegameKey, out p) && p.Runs > 0 && p.Stage < 0;
        }

        /// <summary>
        /// Counts a new run (a run left unfinished goes on) and gives the stage to start from.
        /// </summary>
        internal static int BeginRun(Tutorial _tutorial)
        {
            Progress p = Get(_tutorial);
            if (p.Stage < 0) p.Runs++;
            int stage = Math.Max(0, p.Stage);
            OnBegin.Execute(_tutorial, p.Runs);
            return stage;
        }

        internal static void SaveStage(Tutorial _tutorial, int _stage)
        {
            Get(_tutorial).Stage = _stage;
        }

        internal static void EndRun(Tutorial _tutorial)
        {
            Progress p = Get(_tutorial);
            p.Stage = -1;
            OnEnd.Execute(_tutorial, p.Runs);
        }

        private static JsonObject Serialize(Player _player)
        {
            JsonObject res = new JsonObject();
            foreach (var pair in progress)
            {
                JsonObject p = new JsonObject();
                p["r"] = pair.Value.Runs;
                if (pair.Value.Stage >= 0) p["s"] = pair.Value.Stage;
                res[pair.Key] = p;
            }
            return res;
        }

        private static void Deserialize(Player _player, JsonObject _data)
        {
            // Only the local player's save holds the tutorials; a visited city leaves them alone.
            if (_player != null && !_player.IsCurrent()) return;
            progress.Clear();
            if (_data == null) return;
            foreach (var pair in _data)
            {
                JsonObject p = pair.Value as JsonObject;
                if (p == null) continue;
                progress[pair.Key] = new Progress { Runs = JSONHelper.Get(p, "r", 0), Stage = JSONHelper.Get(p, "s", -1) };
            }
        }
    }
}
