namespace Mimenia.SDK.Plugins
{
    /// <summary>
    /// Source of a resource event, grouped in tens by area (Statistics.GetRegion): 10s building,
    /// 20s farming, 50s clicker.
    /// </summary>
    public enum StatisticTag : byte
    {
        CLEAN_TERRITORY = 10,

        HARVEST = 20,
        HARVEST_HOUSE = 21,
        HARVEST_FARM = 22,
        HARVEST_BUSINESS = 23,
        RUN = 24,
        RUN_FARM = 25,
        RUN_BUSINESS = 26,

        CLICKER = 50,
        CLICKER_SPECIAL = 51,
    }
}
