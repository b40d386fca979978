using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;

// The territory (child Area objects) and buying areas under InfoController; must exist before a player loads.
public class AreaManager : MonoBehaviour
{
    public static AreaManager instance;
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

    public Area this[int _index]
    {
        get { return areas.Find(a => a.Index == _index); }
    }

    private void Awake()
    {
        instance = this;
        areas.AddRange(GetComponentsInChildren<Area>(true));
    }

    private void Start()
    {
        foreach (var area in areas)
            area.Apply();
    }

    // Rebuilds the area covers and raises OnAreasApplied.
    public void Apply()
    {
        foreach (var area in areas)
            area.Apply();
        OnAreasApplied.Execute();
    }

    // Inside an unlocked area (anywhere when there are no areas).
    public bool IsUnlocked(Vector3 _point)
    {
        return areas.Count == 0 || areas.Find(a => a.Unlocked && a.Contains(_point)) != null;
    }

    // Buys a locked area in the player's own town: price paid, then unlocked and rewarded; refused with the reason.
    public bool Unlock(Area _area)
    {
        var player = Player.Current;
        if (_area.Unlocked || Player.Active != player)
            return false;

        var reason = InfoController != null ? InfoController.GetAreaUnlockable(_area) : null;
        if (reason != null)
        {
            SoaringText.instance.Init(reason);
            return false;
        }

        var price = InfoController != null ? InfoController.GetAreaPrice(_area, _area.CustomPrice) : _area.CustomPrice;
        // Read before unlocking: the rules may go by the unlocked count.
        var reward = InfoController != null ? InfoController.GetAreaReward(_area, _area.CustomReward) : _area.CustomReward;
        Payment.Pay(price, () =>
        {
            _area.Set(true, true);
            player.Items.AddItems(reward, _area.gameObject, ProcessMethod.NoCheck, DisplayType.Drop);
        }, null, _area.gameObject, "Area");
        return true;
    }
}
