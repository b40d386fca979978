namespace Mimenia.SDK.Networking
{
    /// <summary>
    /// Text parameters of a loaded file: its description and the link it leads to.
    /// </summary>
    public enum FileParam
    {
        DESCR,
        URL,
    }
}
