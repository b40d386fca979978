/*
 * Tracks how many child items of one clearable view are cleared during a clearing session and
 * reports the outcome. ClearingBegin arms every item and subscribes to its state changes.
 * OnStateChanged counts items moving into or out of ClearingEnd or later. ClearingEnd compares the
 * cleared fraction with ClearThreshold, sets every item to the matching final state and raises
 * OnClearEnd. Awake links each item back to this owner.
 */
#pragma warning disable 1591
using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;

public class ClearableObject : MonoBehaviour, IEntityView {
    public ClearableObjectItem[] Items = new ClearableObjectItem[0];
    [NonSerialized]
    public EntityBase Owner;
    private int clearedItems;
    public event Action<bool> OnClearEnd;
    [Range(0, 1)]
    public float ClearThreshold = 0.9f;

    public float Progress {
        // Example: 9 of 10 items cleared gives 0.9, which meets the default threshold.
        get { return (float)clearedItems / Items.Length; }
    }

    public virtual void ClearingBegin() {
        clearedItems = 0;
        for (var i = Items.Length - 1; i >= 0; i--) {
            Items[i].OnStateChanged += OnStateChanged;
            Items[i].Collider.enabled = true;
            Items[i].Life = 1f;
        }
    }

    public virtual bool ClearingEnd() {
        // The result is decided before the counter resets. The state changes made below are not
        // counted, because the handler is removed before each item's State is set.
        var complete = Progress >= ClearThreshold;
        clearedItems = 0;
        for (var i = Items.Length - 1; i >= 0; i--) {
            var item = Items[i];
            item.OnStateChanged -= OnStateChanged;
            item.Collider.enabled = false;
            item.State = complete ? ClearableObjectItem.ClearState.Cleared : ClearableObjectItem.ClearState.Uncleared;
            Items[i].Life = complete ? 0f : 1f;
        }
        OnClearEnd.Execute(complete);
        return complete;
    }

    private void Awake() {
        for (var i = Items.Length - 1; i >= 0; i--) {
            Items[i].Owner = this;
        }
    }

    private void OnStateChanged(ClearableObjectItem _item, ClearableObjectItem.ClearState _previousState, ClearableObjectItem.ClearState _clearState) {
        // ClearingEnd and Cleared both count as cleared, so a move between them leaves the count
        // unchanged.
        var wasCleared = _previousState >= ClearableObjectItem.ClearState.ClearingEnd;
        var isCleared = _clearState >= ClearableObjectItem.ClearState.ClearingEnd;
        if (wasCleared == isCleared) return;
        clearedItems += isCleared ? 1 : -1;
        _item.Collider.enabled = !isCleared;
        // Once every item is cleared the session ends at once, without waiting for the caller to
        // call ClearingEnd.
        if (Progress >= 1f) {
            ClearingEnd();
        }
    }

    public void Init(EntityBase _base, EntityData _data) {
        Owner = _base;
    }
}
