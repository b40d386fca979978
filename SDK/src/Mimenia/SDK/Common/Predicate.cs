namespace Mimenia.SDK.Common
{
    /// <summary>
    /// A condition checked without arguments.
    /// </summary>
    public delegate bool Predicate();
}
