namespace Mimenia.SDK.Quests
{
    public enum QuestComplexity : byte
    {
        /// <summary>Made by a generator; may be rejected.</summary>
        Generated,
        /// <summary>Made from a premade QuestData; cannot be skipped.</summary>
        Premade
    }
}
