using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// The town's territory: the areas (children with Area), which are unlocked, and buying a locked
/// one under the rules of InfoController. Must exist before a player loads (AreaSavedata).
/// </summary>
public class AreaManager : MonoBehaviour
{
    public static AreaManager instance;

    /// <summary>Raised when the areas were rebuilt (after load and after an unlock).</summary>
    public static event Action OnAreasApplied;

    public AreaInfoController InfoController;

    private readonly List<Area> areas = new List<Area>();

    public IEnumerable<Area> Areas
    {
        get { return areas; }
    }

    public List<Area> AreasUnlocked
    {
        get { return areas.FindAll(a => a.Unlocked); }
    }

    public int UnlockedByDefaultCount
    {
        get { return areas.FindAll(a => a.UnlockedByDefault).Count; }
    }

    /// <summary>The area with that Index, or null.</summary>
    public Area this[int _index]
    {
        get { return areas.Find(a => a.Index == _index); }
    }

    private void Awake()
    {
        instance = this;
        areas.AddRange(GetComponentsInChildren<Area>(true));
        areas.Sort((a, b) => a.Index.CompareTo(b.Index));
    }

    private void Start()
    {
        foreach (var area in areas)
            area.Apply();
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>Rebuilds the area covers and raises OnAreasApplied.</summary>
    public void Apply()
    {
        foreach (var area in areas)
            area.Apply();

        var handler = OnAreasApplied;
        if (handler != null)
            handler();
    }

    /// <summary>True when _point is inside an unlocked area (always, with no areas).</summary>
    public bool IsUnlocked(Vector3 _point)
    {
        if (areas.Count == 0)
            return true;
        return areas.Find(a => a.Unlocked && a.Contains(_point)) != null;
    }

    /// <summary>
    /// Buys a locked area for the current player: refused with the reason shown when the rules
    /// forbid it; otherwise the price is paid (Payment) and on success the area unlocks and its
    /// reward is given. Returns false when refused.
    /// </summary>
    public bool Unlock(Area _area)
    {
        var player = Player.Current;
        if (_area == null || _area.Unlocked || player == null || !player.IsCurrent() || Player.Active != player)
            return false;

        var reason = InfoController != null ? InfoController.GetAreaUnlockable(_area) : null;
        if (reason != null)
        {
            if (SoaringText.instance != null)
                SoaringText.instance.Init(reason);
            return false;
        }

        var price = InfoController != null ? InfoController.GetAreaPrice(_area, _area.CustomPrice) : _area.CustomPrice;
        // The reward is read before unlocking, since the rules may go by the unlocked count.
        var reward = InfoController != null ? InfoController.GetAreaReward(_area, _area.CustomReward) : _area.CustomReward;
        Payment.Pay(price, () =>
        {
            _area.Set(true, true);
            if (reward != null && reward.Count > 0)
                player.Items.AddItems(reward, _area.gameObject, ProcessMethod.NoCheck, DisplayType.Drop);
        }, null, _area.gameObject, "Area");
        return true;
    }
}
