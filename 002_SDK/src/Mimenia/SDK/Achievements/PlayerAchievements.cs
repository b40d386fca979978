using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Achievements
{
    /// <summary>
    /// The player's achievements: every item gained counts toward the achievements of that item;
    /// a reached one is done (OnAchievementReady) until TakeReward gives its rewards.
    /// Saved as {"a": [{"p": progress, "d": done, "r": rewarded}, ...]} in list order.
    /// </summary>
    public class PlayerAchievements : PlayerStored
    {
        public const string NameShort = "ach";
        public const string NameFull = "Achievements";

        public event Action OnAchievementReady;

        public List<Achievement> Achivements = new List<Achievement>();

        private void Awake()
        {
            PlayerItems.ItemsUpdatedEventGlobal += OnItemsUpdated;
        }

        private void OnDestroy()
        {
            PlayerItems.ItemsUpdatedEventGlobal -= OnItemsUpdated;
        }

        private void OnItemsUpdated(Player _player, int _id, int _count)
        {
            if (_player != Player || _count <= 0 || !Player.Loaded)
                return;

            var ready = false;
            foreach (var achievement in Achivements)
            {
                if (achievement.itemId != _id || achievement.done || achievement.rewarded)
                    continue;

                achievement.progress = Math.Min(achievement.Target, achievement.progress + _count);
                if (achievement.progress >= achievement.Target)
                {
                    achievement.done = true;
                    ready = true;
                }
            }

            if (ready)
                OnAchievementReady.Execute();
        }

        /// <summary>
        /// Gives a done achievement's rewards; false when it is not done.
        /// </summary>
        public bool TakeReward(Achievement _achievement)
        {
            if (_achievement == null || !_achievement.done)
                return false;

            _achievement.done = false;
            _achievement.rewarded = true;
            Player.Items.AddItems(_achievement.Rewards, null, ProcessMethod.NoCheck, DisplayType.Normal);
            return true;
        }

        public override JsonObject Serialize()
        {
            var list = new JsonArray(Achivements.Count);
            foreach (var achievement in Achivements)
            {
                var item = new JsonObject();
                item["p"] = achievement.progress;
                item["d"] = achievement.done;
                item["r"] = achievement.rewarded;
                list.Add(item);
            }

            var json = new JsonObject();
            json["a"] = list;
            return json;
        }

        public override void Deserialize(JsonObject _data)
        {
            var list = _data.Get("a", (JsonArray)null);
            for (var i = 0; i < Achivements.Count; i++)
            {
                var item = list != null && i < list.Count ? list[i] as JsonObject : null;
                Achivements[i].progress = item.Get("p", 0);
                Achivements[i].done = item.Get("d", false);
                Achivements[i].rewarded = item.Get("r", false);
            }
        }
    }
}
