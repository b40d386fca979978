using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Gem prices of skipping a wait: one gem per started 10 minutes still to wait (so at least 1
    /// while any time remains), 0 once the end time has passed. The price only falls as time passes.
    /// </summary>
    public static class GamePricing
    {
        public const int SecondsPerGem = 600;

        public static int SpeedUpPrice(long endTime)
        {
            return PriceOfSeconds(endTime - Clocks.time);
        }

        public static int SpeedUpPrice(QuestType type, long endTime)
        {
            return SpeedUpPrice(endTime);
        }

        /// <summary>
        /// The running job's remaining time, or a waiting job's whole duration; 0 without a job.
        /// </summary>
        public static int SpeedUpPrice(EntityJob job)
        {
            return job == null ? 0 : PriceOfSeconds(job.Timer);
        }

        private static int PriceOfSeconds(long seconds)
        {
            if (seconds <= 0)
                return 0;
            return (int)Math.Min(int.MaxValue, (seconds + SecondsPerGem - 1) / SecondsPerGem);
        }
    }
}
