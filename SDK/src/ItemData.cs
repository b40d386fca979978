using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// An item type (ItemDatabase entry). name is also its localisation key; icon a Resources path in
/// data. BasicPrice is its value in coins, ExpOnUse the experience a unit gives when used in an
/// order, Level the player level from which generators ask for it.
/// </summary>
[Serializable]
public class ItemData : DatabaseEntry
{
    public Sprite icon;
    public ItemCategory Category;
    public int BasicPrice;
    public float ExpOnUse;
    public int Level = 1;

    public override List<ScriptableObject> ComponentList()
    {
        return null;
    }

    public override string GetCategoryKey()
    {
        return Category.ToString();
    }

    public override byte GetCategoryID()
    {
        return (byte)Category;
    }

    public override void SetCategory(byte _categoryID)
    {
        Category = (ItemCategory)_categoryID;
    }
}
