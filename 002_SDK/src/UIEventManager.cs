using System;

/// <summary>
/// Global UI events. Public delegate fields, not events: the senders invoke them directly.
/// </summary>
public static class UIEventManager
{
    /// <summary>Shows (true) or hides the main HUD.</summary>
    public static Action<bool> needShowMainUI;

    /// <summary>A recipe item (id) starts being dragged; the drag ends; after the end handlers ran.</summary>
    public static Action<int> onReciepeDragStart;
    public static Action onReciepeDragEnd;
    public static Action onAfterReciepeDragEnd;

    /// <summary>A mob-menu entry (the mob's index) starts being dragged; an order was dropped on a
    /// unit; the drag ends.</summary>
    public static Action<byte> onMobMenuDragStart;
    public static Action<int> onUnitOrderComplete;
    public static Action onMobMenuDragEnd;
}
