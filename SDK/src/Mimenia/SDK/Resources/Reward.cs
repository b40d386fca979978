namespace Mimenia.SDK.Resources
{
    /// <summary>
    /// A reward resource type. Only named by a using alias (UIChristmasTree); no member is used.
    /// </summary>
    public class Reward
    {
    }
}
