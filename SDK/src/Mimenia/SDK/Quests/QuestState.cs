namespace Mimenia.SDK.Quests
{
    public enum QuestState : byte
    {
        /// <summary>Registered, but its giver is still locked.</summary>
        Pending,
        Active,
        Complete,
        /// <summary>Rejected or cancelled; no longer tracked.</summary>
        Rejected
    }
}
