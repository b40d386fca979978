namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Ordered: every value from Hidden up is not shown in the order windows.
    /// </summary>
    public enum QuestRewardVisibility : byte
    {
        Normal,
        Hidden
    }
}
