using System;
using System.Collections.Generic;
using System.Reflection;
using Mimenia.SDK;
using UnityEngine;

/// <summary>
/// A game database asset: a list of entries looked up by id.
/// Data file: Resources/&lt;TypeName&gt;.json. Its plain fields (categorySettings, expId…) are filled
/// by JsonUtility like any ScriptableObject; its "entries" array holds one JSON object per entry,
/// each filled with JsonUtility as the entry class the database's indexer returns
/// (UnitDatabase → UnitData, ItemDatabase → ItemData…), read when the entries are first used.
/// </summary>
public abstract class Database : ScriptableObject
{
    [NonSerialized]
    private List<DatabaseEntry> _entries;

    public List<DatabaseEntry> entries
    {
        get
        {
            if (_entries == null)
                _entries = LoadEntries();
            return _entries;
        }
    }

    /// <summary>
    /// The entry with that id, or null.
    /// </summary>
    public DatabaseEntry this[int id]
    {
        get { return entries.Find(e => e != null && e.id == id); }
    }

    /// <summary>
    /// The name of a category index (the category enum's value name).
    /// </summary>
    public abstract string GetCategory(byte _index);

    /// <summary>
    /// The entry class: the type returned by the most derived int indexer.
    /// </summary>
    public Type EntryType
    {
        get
        {
            for (var t = GetType(); t != null && t != typeof(Database); t = t.BaseType)
            {
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var index = p.GetIndexParameters();
                    if (index.Length == 1 && index[0].ParameterType == typeof(int) && typeof(DatabaseEntry).IsAssignableFrom(p.PropertyType))
                        return p.PropertyType;
                }
            }
            return null;
        }
    }

    private List<DatabaseEntry> LoadEntries()
    {
        var result = new List<DatabaseEntry>();
        var asset = UnityEngine.Resources.Load<TextAsset>(GetType().Name);
        if (asset == null)
            return result;

        var type = EntryType;
        var array = JSONHelper.Parse(asset.text).Get("entries", (JsonArray)null);
        if (array == null || type == null || type.IsAbstract)
            return result;

        foreach (var element in array)
        {
            var json = element as JsonObject;
            if (json == null)
                throw new FormatException(GetType().Name + ": every element of \"entries\" must be an object");
            result.Add((DatabaseEntry)JsonUtility.FromJson(json.ToString(), type));
        }
        return result;
    }
}
