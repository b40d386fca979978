using System;
using System.Collections.Generic;

namespace Mimenia.SDK
{
    /// <summary>
    /// Extra blocks of the player save, each under its own key, written and read by the code that
    /// subscribed it. A key subscribed again replaces the earlier handlers.
    /// </summary>
    public static class PlayerData
    {
        private class Handlers
        {
            public Func<Player, object> Save;
            public Action<Player, object> Load;
        }

        private static readonly Dictionary<string, Handlers> handlers = new Dictionary<string, Handlers>();

        public static void SerializationSubscribe<T>(string _key, Func<Player, T> _onSerialize, Action<Player, T> _onDeserialize)
        {
            handlers[_key] = new Handlers
            {
                Save = _player => _onSerialize(_player),
                Load = (_player, _data) => _onDeserialize(_player, _data is T ? (T)_data : default(T))
            };
        }

        public static void SerializationUnsubscribe(string _key)
        {
            handlers.Remove(_key);
        }

        /// <summary>
        /// Adds every subscribed block that is not null to _json.
        /// </summary>
        internal static void Serialize(Player _player, JsonObject _json)
        {
            foreach (var pair in new List<KeyValuePair<string, Handlers>>(handlers))
            {
                try
                {
                    var data = pair.Value.Save(_player);
                    if (data != null)
                        _json[pair.Key] = data;
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Saving " + pair.Key + " failed: " + e);
                }
            }
        }

        /// <summary>
        /// Hands every subscriber its block (default when the save has none).
        /// </summary>
        internal static void Deserialize(Player _player, JsonObject _json)
        {
            foreach (var pair in new List<KeyValuePair<string, Handlers>>(handlers))
            {
                object data = null;
                if (_json != null && _json.ContainsKey(pair.Key))
                    data = _json[pair.Key];
                try
                {
                    pair.Value.Load(_player, data);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Loading " + pair.Key + " failed: " + e);
                }
            }
        }
    }
}
