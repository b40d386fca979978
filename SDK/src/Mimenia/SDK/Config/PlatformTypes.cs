namespace Mimenia.SDK.Config
{
    /// <summary>
    /// The store a build is made for.
    /// </summary>
    public enum PlatformTypes
    {
        ANDROID,
        IOS,
        AMAZON,
        STANDALONE,
    }
}
