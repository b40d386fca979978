/*
 * Runs the feed panel for clearing. Dragging a recipe starts a clearing session on the target
 * EntityClearable. Each frame the drag passes over one of that target's items, the item loses
 * Life. Releasing the drag ends the session and shows the panel again, and a successful clear
 * closes the panel.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

public class UIClearableObject : UIFeedBase {
    protected override void SetTargets(EntityBase _entity) {
        var clearable = _entity as EntityClearable;
        if (clearable != null) {
            // Only EntityClearable targets are accepted. Any other entity leaves the panel with no
            // targets.
            targets = new EntityBase[] { clearable };
            clearable.OnClearEnd += OnCleared;
        } else targets = null;
    }

    public override void OnClose() {
        base.OnClose();
        var clearable = target as EntityClearable;
        if (clearable != null) {
            clearable.OnClearEnd -= OnCleared;
        }
    }


    void OnCleared(bool _isComplete) {
        if (_isComplete) {
            // With the target cleared, a later ReciepeDragEnd finds null and skips ClearingEnd.
            target = null;
            this.Close();
        }
    }

    protected override void ReciepeDragStart(int _reciepeId) {
        base.ReciepeDragStart(_reciepeId);
        var clearable = (EntityClearable)target;
        clearable.ClearingBegin();
        HidePanelAndItems();
    }

    protected override void ReciepeDragEnd() {
        base.ReciepeDragEnd();
        ShowPanel();
        var clearable = (EntityClearable)target;
        if (clearable != null) {
            clearable.ClearingEnd();
        }
    }

    protected override bool DragHandle(GameObject _mouseObject, int _reciepeId) {
        var obj = _mouseObject.GetComponent<ClearableObjectItem>();
        // Items already at ClearingEnd or Cleared are not damaged again.
        if (obj != null && obj.State < ClearableObjectItem.ClearState.ClearingEnd) {
            // Items that belong to another entity are ignored.
            if (target != obj.Owner.Owner) return false;
            // Example: with DamagePerSecond 1 and Life 1, about one second over the item brings
            // Life to 0 and switches it to ClearingEnd.
            obj.Life -= obj.DamagePerSecond*Time.deltaTime;
            obj.State = obj.Life <= 0f ? ClearableObjectItem.ClearState.ClearingEnd : ClearableObjectItem.ClearState.Clearing;
            return true;
        }
        return false;
    }

    protected override void SetUIInfo(ref FeedUIResult _info) {
        _info.HarvestSprite = targetJob.Settings.CollectorImage;
        ShowPanel();
    }
}
