using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// The item types. Data file Resources/ItemDatabase.json: the ids of the special items (coins,
/// gems, experience, the second currency, the currency bought in the bank), per-category
/// component lists, and "entries" (ItemData objects).
/// </summary>
public class ItemDatabase : Database
{
    public int coinsId;
    public int gemsId = 1;
    public int expId = 2;
    [Tooltip("Item id of the second currency (tourists' payment)")]
    public int secondaryCurrencyId;
    [Tooltip("Item id the bank and offer walls sell")]
    public int bankCurrencyId = 1;

    public List<CategoryData> categorySettings = new List<CategoryData>();

    [Serializable]
    public class CategoryData
    {
        public ItemCategory category;
        public List<ScriptableObject> Components = new List<ScriptableObject>();
    }

    public new ItemData this[int id]
    {
        get { return base[id] as ItemData; }
    }

    public ItemData secondaryCurrency
    {
        get { return this[secondaryCurrencyId]; }
    }

    public static ItemDatabase instance
    {
        get { return DataManager.items; }
    }

    public override string GetCategory(byte _index)
    {
        return ((ItemCategory)_index).ToString();
    }
}
