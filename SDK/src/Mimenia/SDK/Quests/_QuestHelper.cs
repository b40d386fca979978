using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Quests
{
    public static class _QuestHelper
    {
        /// <summary>
        /// The items handed in for the get and sell tasks.
        /// </summary>
        public static Item[] ToItems(this List<QuestTask> _tasks)
        {
            var result = new List<Item>(_tasks.Count);
            foreach (var task in _tasks)
                if (task.IsHandedIn) result.Add(task.Item);
            return result.ToArray();
        }

        public static Item[] ToItems(this List<QuestReward> _rewards)
        {
            var result = new List<Item>(_rewards.Count);
            foreach (var reward in _rewards)
                if (reward.type == QuestRewardType.Items) result.Add(reward.Item);
            return result.ToArray();
        }

        /// <summary>
        /// The stored rewards fit in storage once the handed-in items have left it.
        /// </summary>
        private static bool RewardsFit(QuestInfo _quest, PlayerItems _items)
        {
            int added = 0;
            foreach (var reward in _quest.rewards.ToItems())
                if (_items.IsStored(reward.id)) added += reward.Count;
            foreach (var task in _quest.tasks.ToItems())
                if (_items.IsStored(task.id)) added -= task.Count;
            return added <= 0 || _items.totalCount() + added <= _items.Size;
        }

        /// <summary>
        /// Takes the quest's items (Payment offers to buy what is missing), gives its rewards, then
        /// calls back. Nothing happens when the rewards do not fit in storage.
        /// </summary>
        public static void TryExchangeItems(QuestInfo _quest, Action _onDone, Player _player)
        {
            if (_quest == null || _player == null) return;
            if (!RewardsFit(_quest, _player.Items))
            {
                UIExtendStorageInterface.Show();
                return;
            }

            Payment.Pay(_quest.tasks.ToItems(), () =>
            {
                foreach (var reward in _quest.rewards)
                {
                    if (reward.type != QuestRewardType.Items) continue;
                    // Hidden rewards come without effects, except experience.
                    bool quiet = reward.visibility >= QuestRewardVisibility.Hidden && reward.itemID != ItemDatabase.instance.expId;
                    _player.Items.AddItem(reward.itemID, reward.itemCount, null, ProcessMethod.NoCheck,
                        quiet ? DisplayType.NoEffects : DisplayType.Default);
                }
                _onDone.Execute();
            });
        }
    }
}
