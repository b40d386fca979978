namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Kind of entity (EntityData.Category); also a category index of EntityDatabase and a shop tab.
    /// </summary>
    public enum EntityCategory
    {
        None,
        House,
        Factory,
        SpechialFactory,
        Farm,
        Bonus,
        Lights,
        Road,
        Animal,
        Garbage,
        Clicker
    }
}
