using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// Rules for buying territory: whether an area can be unlocked now, its price and its reward.
/// By default every area can be unlocked for its own price and reward.
/// </summary>
public abstract class AreaInfoController : ScriptableObject
{
    /// <summary>Null when _area can be unlocked now, otherwise the reason to show.</summary>
    public virtual string GetAreaUnlockable(Area _area)
    {
        return null;
    }

    public virtual List<Item> GetAreaPrice(Area _area, List<Item> _customPrice)
    {
        return _customPrice;
    }

    public virtual List<Item> GetAreaReward(Area _area, List<Item> _customReward)
    {
        return _customReward;
    }
}
