using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An entry of a Database: an id unique within its database and a name (also its localisation key).
/// Entries compare by class and id, so a copy made from a reference in another data file
/// (e.g. {"id": 3} for an ItemData field) equals the database's own entry.
/// </summary>
[Serializable]
public abstract class DatabaseEntry
{
    public int id;
    public string name = string.Empty;

    /// <summary>
    /// Component definitions the entry carries, or null.
    /// </summary>
    public abstract List<ScriptableObject> ComponentList();

    public abstract string GetCategoryKey();

    public abstract byte GetCategoryID();

    public abstract void SetCategory(byte _categoryID);

    public override bool Equals(object obj)
    {
        var other = obj as DatabaseEntry;
        return other != null && other.GetType() == GetType() && other.id == id;
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode() ^ id;
    }

    public override string ToString()
    {
        return GetType().Name + " " + id + " " + name;
    }
}
