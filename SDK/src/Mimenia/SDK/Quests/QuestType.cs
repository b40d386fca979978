namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Kind of quest; TaskDatabase keeps one set of generator settings per kind.
    /// </summary>
    public enum QuestType : byte
    {
        Citizen,
        Order,
        Boat,
        Tourist,
        Joy
    }
}
