namespace Mimenia.SDK.BannerRouter
{
    /// <summary>
    /// Player facts the banner router picks banners by.
    /// </summary>
    public enum RouterEvent
    {
        LEVEL,
    }
}
