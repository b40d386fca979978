using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// The entity types. Data file Resources/EntityDatabase.json: per-category component lists and
/// "entries" (EntityData objects).
/// </summary>
public class EntityDatabase : Database
{
    public List<CategoryData> categorySettings = new List<CategoryData>();

    [Serializable]
    public class CategoryData
    {
        public EntityCategory category;
        public List<ScriptableObject> Components = new List<ScriptableObject>();
    }

    public new EntityData this[int id]
    {
        get { return base[id] as EntityData; }
    }

    /// <summary>
    /// The entries whose prototype (behaviour) is a T.
    /// </summary>
    public List<DatabaseEntry> GetByBehaviour<T>()
    {
        return entries.FindAll(e => e is EntityData && ((EntityData)e).behaviour is T);
    }

    public static EntityDatabase instance
    {
        get { return DataManager.entities; }
    }

    public override string GetCategory(byte _index)
    {
        return ((EntityCategory)_index).ToString();
    }
}
