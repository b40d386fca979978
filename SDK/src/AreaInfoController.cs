using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

// Rules for buying an area: null when it can be unlocked now (else the reason), its price and reward.
public abstract class AreaInfoController : ScriptableObject
{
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
