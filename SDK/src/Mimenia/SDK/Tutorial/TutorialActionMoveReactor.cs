namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// An entity told when a tutorial move of its unit begins and ends.
    /// </summary>
    public interface TutorialActionMoveReactor
    {
        void TutorialMoveBegin();
        void TutorialMoveEnd();
    }
}
