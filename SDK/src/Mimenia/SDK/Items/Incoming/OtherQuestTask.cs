namespace Mimenia.SDK.Items.Incoming
{
    /// <summary>
    /// One loading slot of an OtherQuest (a train or delivery to fill).
    /// </summary>
    public class OtherQuestTask
    {
        public OtherQuestState State = OtherQuestState.active;
        public Item Item;
        public OtherQuest Quest;
    }
}
