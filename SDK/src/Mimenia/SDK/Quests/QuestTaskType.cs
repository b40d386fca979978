/*
 * Quest task goals: getting, selling or using items, or getting an entity.
 */
namespace Mimenia.SDK.Quests
{
    public enum QuestTaskType : byte
    {
        Items_Get,
        Items_Sell,
        Items_Use,
        Entity_Get
    }
}
