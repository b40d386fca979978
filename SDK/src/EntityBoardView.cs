/*
 * Shows one sprite for each quest slot of its EntityBoard. The sprites refresh when the board
 * unlocks, generates tasks, or completes or rejects a quest, and whenever the player's items
 * change. Init subscribes to these events and OnDestroy removes the same subscriptions.
 */
#pragma warning disable 1591
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using UnityEngine;

public class EntityBoardView : MonoBehaviour, IEntityView {

    public Sprite IconActive;
    public Sprite IconReady;
    public Sprite IconRejected;
    public SpriteRenderer[] Icons;

    private EntityBoard owner;

    public void Init(EntityBase _base, EntityData _data) {
        owner = _base as EntityBoard;
        // On any entity other than an EntityBoard, the view subscribes to nothing and shows
        // nothing.
        if (owner == null) return;
        owner.Player.Items.ItemsUpdatedEvent += OnItems;
        owner.OnUnlocked += Refresh;
        owner.OnGenerateTasks += Refresh;
        owner.OnQuestComplete += Refresh;
        owner.OnQuestRejected += Refresh;
        Refresh();
    }

    void OnDestroy() {
        if (owner == null) return;
        owner.Player.Items.ItemsUpdatedEvent -= OnItems;
        owner.OnUnlocked -= Refresh;
        owner.OnGenerateTasks -= Refresh;
        owner.OnQuestComplete -= Refresh;
        owner.OnQuestRejected -= Refresh;
    }

    private void Refresh() {
        for (var i = 0; i < Icons.Length; i++) {
            var task = owner.Tasks != null ? owner.Tasks.Get(i) : null;
            // A slot gets an icon only if it holds an active, complete or rejected quest that has
            // at least one task.
            if (task != null
                && (task.state == QuestState.Active || task.state == QuestState.Complete || task.state == QuestState.Rejected)
                && task.tasks.Count > 0) {
                // A running rejection timer takes priority. Otherwise the icon shows whether the
                // quest's items are ready.
                if (task.time > 0L) {
                    Icons[i].sprite = IconRejected;
                } else
                    Icons[i].sprite = task.ready ? IconReady : IconActive;
            }
            else Icons[i].sprite = null;
        }
    }

    /// <summary>
    /// These overloads only match the event signatures and forward to the parameterless Refresh.
    /// </summary>
    private void Refresh(EntityBoard _entityBoard, QuestInfo _questInfo) {
        Refresh();
    }
    private void Refresh(EntityBoard _entityBoard) {
        Refresh();
    }

    private void OnItems(int _pId, int _pCount) {
        Refresh();
    }
}
