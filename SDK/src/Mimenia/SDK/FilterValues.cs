using System;

namespace Mimenia.SDK
{
    /// <summary>
    /// Per-entity settings by key, kept on EntityData.values as text pairs, e.g.
    /// {"key": "speed", "value": "0.8"}, {"key": "tasks", "value": "3"} (a TaskDatabase id),
    /// {"key": "skel", "value": "Spine/Santa"} (a Resources path).
    /// </summary>
    public static class FilterValues
    {
        [Serializable]
        public class Entry
        {
            public string key = string.Empty;
            public string value = string.Empty;
        }

        /// <summary>
        /// The value under key converted to T (see _FilterValuesHelper), or def.
        /// </summary>
        public static T GetValue<T>(EntityData _data, string _key, T _def = default(T))
        {
            return _FilterValuesHelper.GetValue(_data, _key, _def);
        }
    }
}
