namespace Mimenia.SDK.Items
{
    /// <summary>
    /// How PlayerItems treats an add against the storage capacity.
    /// </summary>
    public enum ProcessMethod
    {
        /// <summary>All or nothing: refused when the stored items would not fit.</summary>
        Reject,
        /// <summary>Added whatever the capacity.</summary>
        NoCheck,
        /// <summary>Added whatever the capacity (used where a full storage must not block).</summary>
        NoFullCheck,
        /// <summary>A tap on a dropped item: like Reject, and a refusal offers the storage upgrade.</summary>
        OnBubbleClick,
        /// <summary>Added whatever the capacity, with no visual effect.</summary>
        Silent,
        /// <summary>Added whatever the capacity, with its visual effect.</summary>
        Visual
    }
}
