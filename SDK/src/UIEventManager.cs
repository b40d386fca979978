using System;

// Global UI events; delegate fields because the senders invoke them.
public static class UIEventManager
{
    public static Action<bool> needShowMainUI;
    public static Action<int> onReciepeDragStart;
    public static Action onReciepeDragEnd;
    public static Action onAfterReciepeDragEnd;
    public static Action<byte> onMobMenuDragStart;
    public static Action<int> onUnitOrderComplete;
    public static Action onMobMenuDragEnd;
}
