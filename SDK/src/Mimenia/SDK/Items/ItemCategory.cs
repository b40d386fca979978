namespace Mimenia.SDK.Items
{
    /// <summary>
    /// Kind of item (ItemData.Category); also a category index of ItemDatabase.
    /// </summary>
    public enum ItemCategory
    {
        Currency,
        Resource,
        Tool,
        Decoration
    }
}
