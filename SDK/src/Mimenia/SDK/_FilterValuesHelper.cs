using System;

namespace Mimenia.SDK
{
    /// <summary>
    /// Reads FilterValues entries: a number, bool, enum or string converts from the text; a
    /// database entry type (TaskData, ItemData…) is the entry with that id in its database; a
    /// UnityEngine.Object type is loaded from Resources at that path.
    /// </summary>
    public static class _FilterValuesHelper
    {
        public static T GetValue<T>(EntityData _data, string _key, T _def)
        {
            if (_data == null || _data.values == null)
                return _def;

            var entry = _data.values.Find(e => e != null && e.key == _key);
            if (entry == null || string.IsNullOrEmpty(entry.value))
                return _def;

            var type = typeof(T);
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                var asset = UnityEngine.Resources.Load(entry.value, type);
                return asset != null ? (T)(object)asset : _def;
            }
            if (typeof(DatabaseEntry).IsAssignableFrom(type))
            {
                int id;
                if (!int.TryParse(entry.value, out id))
                    return _def;
                foreach (var db in new Database[] { DataManager.units, DataManager.items, DataManager.entities, DataManager.tasks, DataManager.quests })
                {
                    if (db != null && db.EntryType != null && type.IsAssignableFrom(db.EntryType))
                    {
                        var found = db[id];
                        return found != null ? (T)(object)found : _def;
                    }
                }
                return _def;
            }
            return entry.value.Cast(_def);
        }
    }
}
