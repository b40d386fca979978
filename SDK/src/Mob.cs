/*
 * A clickable town unit that ties itself to quests by giverId and reacts to the mob menu drag.
 * When a drag starts for its own index, it hands itself to the camera's drag-over observing. When
 * that observing finishes, it raises the unit-order-complete and drag-end UI events. The handler
 * is kept in a field so OnDestroy can remove it from the static event.
 */
using Mimenia.SDK;
using Mimenia.SDK.Quests;
using UnityEngine;

[RequireComponent(typeof (BoxCollider))]
public class Mob : TownUnit
{
    [HideInInspector] public int index;

    private BoxCollider collider;
    private System.Action<byte> onMenuDragStart;
    [QuestGiver(QuestType.Citizen)] public int giverId;

    public QuestInfo quest
    {
        // Returns the first active quest whose giver equals giverId, or null when there is none.
        get { return Player.Current.Tasks.ActiveQuests.Find(q => q.questGiver == giverId); }
    }

    public string name
    {
        get { return string.Empty; }
    }

    protected override void Awake()
    {
        base.Awake();
        ColliderSetup();
        OrderFeedingSetup();
    }

    private void ColliderSetup()
    {
        collider = GetComponent<BoxCollider>();
        if (!collider)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }

        // The box is set to 3 units per side and placed on the clickable layer so taps can hit it.
        collider.size = Vector3.one * 3;
        gameObject.layer = LayersManager.clickableLayer;
    }

    private void OrderFeedingSetup()
    {
        // The delegate is stored as well as subscribed, because OnDestroy needs that same instance
        // to unsubscribe.
        UIEventManager.onMobMenuDragStart += onMenuDragStart = delegate(byte id)
        {
            // The static event is shared by every mob, so the id picks out this one. The id is a
            // byte, so only index values 0 to 255 can ever match.
            if (id != index) return;
            GameCamera.StartDragOverObserving(this, gameObject, delegate
            {
                if (UIEventManager.onUnitOrderComplete != null)
                {
                    UIEventManager.onUnitOrderComplete(index);
                }
                UIEventManager.onMobMenuDragEnd();
            });
        };
    }

    private void OnDestroy()
    {
        UIEventManager.onMobMenuDragStart -= onMenuDragStart;
    }
}
