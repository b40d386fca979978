/*
 * Wraps a ClearableObject view as an entity and forwards ClearingBegin and ClearingEnd to it. When
 * the view reports a successful clear, the entity gives the GiveOnClear items, launches the
 * SpawnOnClear items as bouncing drops and destroys itself. A failed clear only passes OnClearEnd
 * on. The link to the view is made in OnViewEnable and removed in OnViewDisable.
 */
#pragma warning disable 1591
using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// Объект, очищаемый от препятствия
/// </summary>
[HideEntities]
public class EntityClearable : EntityBase {
    private ClearableObject obj;

    public ItemLight[] GiveOnClear = new ItemLight[0];

    public ItemLight[] SpawnOnClear = new ItemLight[0];

    public event Action<bool> OnClearEnd;

    /// <summary>
    /// Сообщить о начале очистки
    /// </summary>
    public void ClearingBegin() {
        if (obj) obj.ClearingBegin();
    }

    /// <summary>
    /// Сообщить об окончании очистки
    /// </summary>
    public bool ClearingEnd() {
        // With no view attached, clearing counts as failed.
        if (obj) return obj.ClearingEnd();
        return false;
    }

    protected override void OnViewEnable() {
        obj = this.GetViewComponent<ClearableObject>();
        if (obj != null) {
            obj.OnClearEnd += DestroyOnClear;
        }
    }

    void DestroyOnClear(bool _isCleared) {
        // Subscribers get the result before the entity is destroyed.
        OnClearEnd.Execute(_isCleared);
        if (_isCleared) {
            Player.Items.AddItems(ItemLight.AsItems(GiveOnClear), ViewGameObject, ProcessMethod.NoCheck, DisplayType.Normal);
            foreach (var spawn in SpawnOnClear) {
                // Each drop starts near the view position. It gets an upward speed of 3 plus a
                // random horizontal part, then falls under gravity and bounces with damping.
                var item = ItemObject.Create((Item)spawn, ViewObjectPosition + Extensions.RandomXZ(Vector3.one, -0.5f, 0.5f));
                var particle = item.gameObject.AddComponent<ObjectParticle>();
                particle.Life = -1f;
                particle.Drag = new Vector3(0.98f, 1f, 0.98f);
                particle.BounseKoef = new Vector3(0.6f, -0.25f, 0.6f);
                particle.UseBounce = true;
                particle.Speed = Vector3.up * 3f + Extensions.RandomXZ(new Vector3(1f, 0f, 1f), -1f, 1f);
                particle.Gravity = Vector3.down * 9.81f;
            }
            // The view GameObject is destroyed after 3 seconds. The entity itself is destroyed
            // without removing its view, so that the delayed destroy still has an object to
            // remove.
            Destroy(obj.gameObject, 3f);
            Destroy(false, false);
        }
    }

    protected override void OnViewDisable() {
        if (obj != null) {
            obj.OnClearEnd -= DestroyOnClear;
        }
        obj = null;
    }
}
