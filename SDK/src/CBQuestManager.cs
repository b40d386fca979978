using System;

/// <summary>
/// Callbacks of scripted quest orders (QuestActionsOrder) beginning and ending.
/// </summary>
public static class CBQuestManager
{
    public static event Action<QuestActionsOrder> OnQuestBegin;
    public static event Action<QuestActionsOrder> OnQuestComplete;

    internal static void QuestBegin(QuestActionsOrder _order)
    {
        OnQuestBegin.Execute(_order);
    }

    internal static void QuestComplete(QuestActionsOrder _order)
    {
        OnQuestComplete.Execute(_order);
    }
}
