namespace Mimenia.SDK.Items
{
    // Reject and OnBubbleClick (a tap on a dropped item) refuse an add that does not fit the storage; Silent adds with no effect.
    public enum ProcessMethod
    {
        Reject,
        NoCheck,
        NoFullCheck,
        OnBubbleClick,
        Silent,
        Visual
    }
}
