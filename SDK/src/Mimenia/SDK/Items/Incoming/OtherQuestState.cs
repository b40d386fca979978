namespace Mimenia.SDK.Items.Incoming
{
    public enum OtherQuestState
    {
        /// <summary>The items are still to be got.</summary>
        active,
        /// <summary>The player holds the items; they can be loaded.</summary>
        ready,
        /// <summary>Loaded.</summary>
        done
    }
}
