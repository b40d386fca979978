namespace Mimenia.SDK.Items
{
    /// <summary>
    /// How the effect of an item change is shown (passed on with ItemUpdatedEventEnd).
    /// </summary>
    public enum DisplayType
    {
        Default,
        Normal,
        Drop,
        NoEffects
    }
}
