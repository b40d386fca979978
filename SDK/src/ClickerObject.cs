/*
 * Tappable clicker object. Init stores its group, info, area and spawn box, runs the subclass
 * OnInit hook and raises the static OnSpawn event. A tap reaches Collect only while IsClickable.
 * Collect refuses when the active player isn't current, unless ClickableForOtherPlayer is set, or
 * when the manager's DoClick refuses a grouped object. Otherwise it runs OnCollected, then raises
 * OnCollectThis and OnCollect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using Mimenia.SDK;



[AddComponentMenu("Clickers/Object")]
public class ClickerObject : ClickerObjectBase, IClickable
{

    public static readonly List<ClickerObject> Existing = new List<ClickerObject>(20);

    public static event Action<ClickerObject> OnSpawn;
    public static event Action<ClickerObject> OnCollect;
    public event Action OnCollectThis;

    public ClickerManager.PrefabGroup Group { get; private set; }
    public ClickerManager.ClickerObjectInfo Info { get; private set; }
    public ClickerArea Area { get; private set; }
    public Bounds SpawnArea { get; private set; }
    public bool ClickableForOtherPlayer = false;


    public void Init(ClickerManager.PrefabGroup _group, ClickerManager.ClickerObjectInfo _info, ClickerArea _area, Bounds _spawnBox)
    {
        Group = _group;
        Info = _info;
        Area = _area;
        SpawnArea = _spawnBox;

        OnInit();

        OnSpawn.Execute(this);
    }

    public bool Collect()
    {
        if (!ClickableForOtherPlayer && !Mimenia.SDK.Player.Active.IsCurrent())
            return false;

        // Objects with no group skip the manager's DoClick check and are collected once the player
        // check passes.
        if (Group != null && !ClickerManager.Instance.DoClick(this))
            return false;

        OnCollected();

        OnCollectThis.Execute();
        OnCollect.Execute(this);
        return true;
    }

    public void OnTap()
    {
        if (IsClickable)
            Collect();
    }


    protected virtual void OnEnable()
    {
        Existing.Add(this);
    }

    protected virtual void OnDisable()
    {

        Existing.Remove(this);
    }


}
