using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// An entity type (EntityDatabase entry). In data: behaviour is the Resources path of the
/// entity's prototype asset (an EntityBase subclass with its settings), Components the paths of
/// its component definitions, prefab the path of its view, icon a sprite path; price is the buy
/// price ({"id": coins id, "count": n}); shopPacks the level/limit steps in the shop (none = not
/// sold); values per-entity settings read with FilterValues.GetValue.
/// </summary>
[Serializable]
public class EntityData : DatabaseEntry
{
    [Flags]
    public enum CanBuyResult
    {
        Success = 0,
        FailLimitReached = 1,
        FailInsufficientLevel = 2,
        FailNotForSale = 4
    }

    /// <summary>
    /// Whether the current player may buy the entity; Message lists the localisation keys of the
    /// failed checks, comma-separated.
    /// </summary>
    public class CanBuyInfo
    {
        public CanBuyResult Type;
        public string Message = string.Empty;

        public CanBuyInfo(CanBuyResult _type)
        {
            Type = _type;
            Message = _type == CanBuyResult.Success ? string.Empty : string.Join(",", SplitFlags(_type));
        }

        public static explicit operator CanBuyResult(CanBuyInfo _info)
        {
            return _info.Type;
        }

        static List<string> SplitFlags(CanBuyResult _type)
        {
            var keys = new List<string>();
            foreach (CanBuyResult flag in Enum.GetValues(typeof(CanBuyResult)))
            {
                if (flag != CanBuyResult.Success && (_type & flag) == flag)
                    keys.Add(flag.ToString());
            }
            return keys;
        }
    }

    public EntityCategory Category;
    public Sprite icon;
    public GameObject prefab;
    public EntityBase behaviour;
    public List<ScriptableObject> Components = new List<ScriptableObject>();
    public ItemLight price = new ItemLight { count = 0 };
    public List<EntityBuildData> shopPacks = new List<EntityBuildData>();
    public List<FilterValues.Entry> values = new List<FilterValues.Entry>();

    public Item Price()
    {
        return (Item)price;
    }

    /// <summary>
    /// What a stored entity sells for: half the buy price, in the same item.
    /// </summary>
    public Item SellPrice()
    {
        return new Item(price.id, price.count / 2);
    }

    /// <summary>
    /// The pack in force for the player: the highest one whose level the player has reached (null
    /// before the first). With no player, the first pack, so the result depends on no player.
    /// </summary>
    public EntityBuildData GetPack(Player _player)
    {
        if (_player == null)
            return shopPacks.First();

        EntityBuildData result = null;
        foreach (var pack in shopPacks)
        {
            if (pack.level <= _player.level && (result == null || pack.level >= result.level))
                result = pack;
        }
        return result;
    }

    /// <summary>
    /// The final pack (highest level), whatever the player.
    /// </summary>
    public EntityBuildData GetPackLast(Player _player)
    {
        EntityBuildData result = null;
        foreach (var pack in shopPacks)
        {
            if (result == null || pack.level >= result.level)
                result = pack;
        }
        return result;
    }

    /// <summary>
    /// Whether the current player may buy one more: sold in the shop, a pack reached, and fewer
    /// owned than that pack's limit.
    /// </summary>
    public CanBuyInfo Buyable()
    {
        if (shopPacks.Count == 0)
            return new CanBuyInfo(CanBuyResult.FailNotForSale);

        var player = Player.Current;
        if (player == null)
            return new CanBuyInfo(CanBuyResult.Success);

        var pack = GetPack(player);
        if (pack == null)
            return new CanBuyInfo(CanBuyResult.FailInsufficientLevel);

        if (pack.maxSelfCount > 0 && player.Entities != null && player.Entities.GetEntities(this).Count >= pack.maxSelfCount)
            return new CanBuyInfo(CanBuyResult.FailLimitReached);

        return new CanBuyInfo(CanBuyResult.Success);
    }

    public override List<ScriptableObject> ComponentList()
    {
        return Components;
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
        Category = (EntityCategory)_categoryID;
    }
}
