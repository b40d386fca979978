using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// A piece of territory: its ground box (ZoneBorder), whether it is unlocked, and the cover shown
/// while it is locked. A tap on a locked area tries to buy it (AreaManager.Unlock).
/// </summary>
public class Area : MonoBehaviour, IClickable
{
    public int Index;
    public bool UnlockedByDefault;
    /// <summary>The ground size of the area (x/z), given to ZoneBorder.</summary>
    public Vector3 Size = new Vector3(10f, 0f, 10f);
    public BoxCollider ZoneBorder;
    /// <summary>Shown while the area is locked.</summary>
    public GameObject LockedCover;
    public List<Item> CustomPrice = new List<Item>();
    public List<Item> CustomReward = new List<Item>();

    public bool Unlocked { get; private set; }

    public Bounds Bounds
    {
        get { return new Bounds(ZoneBorder.GetPoint(), Vector3.Scale(ZoneBorder.size, ZoneBorder.transform.lossyScale)); }
    }

    private void Awake()
    {
        if (ZoneBorder == null)
            ZoneBorder = gameObject.AddComponent<BoxCollider>();
        ZoneBorder.size = Size;
        ZoneBorder.center = Vector3.zero;
        Unlocked = UnlockedByDefault;
    }

    /// <summary>Sets the state; _apply rebuilds the areas at once (false while loading).</summary>
    public void Set(bool _unlocked, bool _apply)
    {
        Unlocked = _unlocked;
        if (_apply && AreaManager.instance != null)
            AreaManager.instance.Apply();
    }

    /// <summary>True when _point lies inside the area on the ground (x/z).</summary>
    public bool Contains(Vector3 _point)
    {
        var bounds = Bounds;
        return _point.x >= bounds.min.x && _point.x <= bounds.max.x && _point.z >= bounds.min.z && _point.z <= bounds.max.z;
    }

    /// <summary>Shows the locked cover only while locked.</summary>
    public void Apply()
    {
        if (LockedCover != null)
            LockedCover.SetActive(!Unlocked);
    }

    public void OnTap()
    {
        if (!Unlocked && AreaManager.instance != null)
            AreaManager.instance.Unlock(this);
    }
}
