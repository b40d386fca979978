/*
 * Each value marks one kind of moment the game logs: loading finished, getting stuck, building,
 * votes, level-ups, tutorial stages, quests, renames, citizen offers, orders, repairs, storage
 * upgrades, sales and donations.
 */
namespace Mimenia.SDK.Plugins
{
    /// <summary>
    /// Events of the game's own analytics (MimeniaAnalytics.Log).
    /// </summary>
    public enum AnalyticsTag
    {
        LOADING_END,
        STUCK,
        BUILD_START,
        BUILD_COMPLETE,
        VOTE_REQUEST,
        VOTE_FOLLOW,
        LEVELUP,
        TUTORIAL_STAGE_BEGIN,
        TUTORIAL_STAGE_END,
        QUEST_BEGIN,
        QUEST_END,
        RENAMED,
        CITIZEN_OFFER,
        ORDER_DONE,
        ORDER_CANCEL,
        REPAIRED,
        STORAGE_UP,
        BUILD_SALE,
        DONATE,
    }
}
