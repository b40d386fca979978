/*
 * Keeps each achievement's progress, done and rewarded state for one player, fed by the global
 * item-gain event. Progress stops at the target, which marks the achievement done and raises
 * OnAchievementReady. TakeReward then grants its rewards once. Saved state is positional, so the
 * list must keep its order between saves.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Achievements
{
    // Items gained count toward the achievements of that item. Saved as {"a": [{"p","d","r"}, ...]} in list order.
    public class PlayerAchievements : PlayerStored
    {
        public const string NameShort = "ach";
        public const string NameFull = "Achievements";

        public event Action OnAchievementReady;

        public List<Achievement> Achivements = new List<Achievement>();

        private void Awake()
        {
            // The event is static and fires for every player, so it is unhooked in OnDestroy and
            // filtered by player below.
            PlayerItems.ItemsUpdatedEventGlobal += OnItemsUpdated;
        }

        private void OnDestroy()
        {
            PlayerItems.ItemsUpdatedEventGlobal -= OnItemsUpdated;
        }

        private void OnItemsUpdated(Player _player, int _id, int _count)
        {
            if (_player != Player || _count <= 0)
                return;

            var ready = false;
            foreach (var achievement in Achivements)
            {
                if (achievement.itemId != _id || achievement.done || achievement.rewarded)
                    continue;

                // Progress is capped: with target 10 and progress 8, gaining 5 items gives 10,
                // which is done.
                achievement.progress = Math.Min(achievement.Target, achievement.progress + _count);
                achievement.done = achievement.progress >= achievement.Target;
                // Only achievements that become done in this call can set ready, since those
                // already done are skipped above.
                ready |= achievement.done;
            }
            if (ready)
                OnAchievementReady.Execute();
        }

        public bool TakeReward(Achievement _achievement)
        {
            if (!_achievement.done)
                return false;

            // Clearing done and setting rewarded makes a second claim fail and stops further
            // counting.
            _achievement.done = false;
            _achievement.rewarded = true;
            Player.Items.AddItems(_achievement.Rewards, null, ProcessMethod.NoCheck, DisplayType.Normal);
            return true;
        }

        public override JsonObject Serialize()
        {
            var list = new JsonArray();
            foreach (var achievement in Achivements)
                list.Add(new JsonObject { { "p", achievement.progress }, { "d", achievement.done }, { "r", achievement.rewarded } });
            return new JsonObject { { "a", list } };
        }

        public override void Deserialize(JsonObject _data)
        {
            // Missing keys default to zero and false; saved entries beyond the end of the list are
            // ignored.
            var list = _data.Get("a", new JsonArray());
            for (var i = 0; i < Achivements.Count; i++)
            {
                var item = i < list.Count ? list[i] as JsonObject : null;
                Achivements[i].progress = item.Get("p", 0);
                Achivements[i].done = item.Get("d", false);
                Achivements[i].rewarded = item.Get("r", false);
            }
        }
    }
}
