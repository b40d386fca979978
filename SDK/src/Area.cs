using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

// A piece of territory (ZoneBorder); a cover shows while locked; a tap on it when locked tries to buy it.
public class Area : MonoBehaviour, IClickable
{
    public int Index;
    public bool UnlockedByDefault;
    public Vector3 Size = new Vector3(10f, 0f, 10f);
    public BoxCollider ZoneBorder;
    public GameObject LockedCover;
    public List<Item> CustomPrice = new List<Item>();
    public List<Item> CustomReward = new List<Item>();

    public bool Unlocked { get; private set; }

    public Bounds Bounds
    {
        get { return ZoneBorder.bounds; }
    }

    private void Awake()
    {
        ZoneBorder.size = Size;
        Unlocked = UnlockedByDefault;
    }

    // _apply rebuilds the areas at once (false while loading).
    public void Set(bool _unlocked, bool _apply)
    {
        Unlocked = _unlocked;
        if (_apply)
            AreaManager.instance.Apply();
    }

    public bool Contains(Vector3 _point)
    {
        var bounds = Bounds;
        return _point.x >= bounds.min.x && _point.x <= bounds.max.x && _point.z >= bounds.min.z && _point.z <= bounds.max.z;
    }

    public void Apply()
    {
        LockedCover.SetActive(!Unlocked);
    }

    public void OnTap()
    {
        if (!Unlocked)
            AreaManager.instance.Unlock(this);
    }
}
