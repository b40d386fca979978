using System;
using System.Collections.Generic;

namespace Mimenia.SDK
{
    // Extra blocks of the player save, each under its key; subscribing a key again replaces its handlers.
    public static class PlayerData
    {
        private static readonly Dictionary<string, KeyValuePair<Func<Player, object>, Action<Player, object>>> handlers =
            new Dictionary<string, KeyValuePair<Func<Player, object>, Action<Player, object>>>();

        public static void SerializationSubscribe<T>(string _key, Func<Player, T> _onSerialize, Action<Player, T> _onDeserialize)
        {
            handlers[_key] = new KeyValuePair<Func<Player, object>, Action<Player, object>>(
                _player => _onSerialize(_player),
                (_player, _data) => _onDeserialize(_player, _data is T ? (T)_data : default(T)));
        }

        public static void SerializationUnsubscribe(string _key)
        {
            handlers.Remove(_key);
        }

        internal static void Serialize(Player _player, JsonObject _json)
        {
            foreach (var pair in handlers)
            {
                var data = pair.Value.Key(_player);
                if (data != null)
                    _json[pair.Key] = data;
            }
        }

        // Every subscriber gets its block, or default when the save has none.
        internal static void Deserialize(Player _player, JsonObject _json)
        {
            foreach (var key in new List<string>(handlers.Keys))
                handlers[key].Value(_player, _json.Get(key, (object)null));
        }
    }
}
