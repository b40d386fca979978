/*
 * Hands out citizen quests per generator. A premade quest is used only while it is neither done
 * nor tied to an active quest; otherwise Generate builds an item order. The order and the item
 * drops both come from Pick, a weighted draw over items the player's level unlocks. Pick's results
 * feed category formulas that all get the player level L and one shared random value R. Completed
 * premade ids go into premadeDone, the only state this class writes to its save.
 */
using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// The player's quest manager (Player.Tasks). Makes quests from TaskDatabase generators: the
    /// generator's premade quests first, in order, then random orders from its request list sized
    /// by the category settings. Saves which premade quests are done.
    /// </summary>
    public class Tasks : TaskManagerBasic
    {
        public const string NameShort = "tsk";
        public const string NameFull = "Tasks";

        /// <summary>
        /// Done premade ids: filled by OnQuestCompleted, read by NextPremade and QuestIsComplete,
        /// saved under pd.
        /// </summary>
        private readonly HashSet<int> premadeDone = new HashSet<int>();

        public override QuestType GetQuestType()
        {
            return QuestType.Citizen;
        }

        /// <summary>
        /// Restores a saved quest and registers it.
        /// </summary>
        public QuestInfo AddQuest(JsonObject _data)
        {
            // A null save entry registers nothing and gives null.
            if (_data == null) return null;
            QuestInfo quest = new QuestInfo();
            quest.Deserialize(_data);
            return AddQuest(quest, true);
        }

        /// <summary>
        /// Makes a new quest from a generator and registers it; a generated one asks for
        /// _preferred first when the generator may ask for it.
        /// </summary>
        public QuestInfo AddQuest(TaskData _generator, ItemData _preferred = null)
        {
            if (_generator == null) return null;
            QuestData premade = NextPremade(_generator);
            // A premade quest always wins over generation, so _preferred matters only for a
            // generated one.
            QuestInfo quest = premade != null ? new QuestInfo(premade) : Generate(_generator, _preferred);
            // Premade and generated quests alike are stamped with the generator's category and id
            // before they are registered.
            quest.type = _generator.Category;
            quest.generator = _generator.id;
            return AddQuest(quest);
        }

        /// <summary>
        /// True while the generator has a premade quest that is neither done nor held by someone.
        /// </summary>
        public bool GotPremade(TaskData _generator)
        {
            return NextPremade(_generator) != null;
        }

        public bool QuestIsComplete(QuestData _quest)
        {
            return _quest != null && premadeDone.Contains(_quest.id);
        }

        private QuestData NextPremade(TaskData _generator)
        {
            // Returns the first entry that is not null, not done and not the premade of any active
            // quest. For example, with A done, B active and C free it gives C. With none left it
            // gives null, which sends AddQuest to Generate.
            if (_generator == null || _generator.PremadeQuests == null) return null;
            foreach (QuestData quest in _generator.PremadeQuests)
            {
                if (quest == null || premadeDone.Contains(quest.id)) continue;
                if (ActiveQuests.Exists(q => q.premade == quest.id)) continue;
                return quest;
            }
            return null;
        }

        protected override void OnQuestCompleted(QuestInfo _quest)
        {
            // A negative premade id is not recorded, so only quests carrying a premade id of zero
            // or more count as done.
            if (_quest.premade >= 0) premadeDone.Add(_quest.premade);
        }

        private QuestInfo Generate(TaskData _generator, ItemData _preferred)
        {
            // A category without settings falls back to a new default CategorySettings.
            TaskDatabase.CategorySettings settings = TaskDatabase.instance.Settings.Find(s => s.Category == _generator.Category)
                ?? new TaskDatabase.CategorySettings();
            int level = Player.level;
            var L = new Expression.Arg("L", level);
            // R is drawn once, so every formula of this quest sees the same random value.
            var R = new Expression.Arg("R", UnityEngine.Random.value);
            QuestInfo quest = new QuestInfo();

            // The order: items picked by weight until its size is used up, each asked for in the
            // count that makes its share of the order price.
            double fullPrice = settings.TaskPrice.Evaluate(L, R);
            double fullSize = settings.TaskSize.Evaluate(L, R);
            var PF = new Expression.Arg("PF", fullPrice);
            var SF = new Expression.Arg("SF", fullSize);
            double[] currency = new double[settings.CurrencyRewards.Count];
            double price = 0;

            foreach (var pick in Pick(_generator.RequestList, settings.TaskWeightFormula, fullSize, settings.TaskPositionsMax.EvaluateToInt(L, R), level, _preferred))
            {
                ItemData item = pick.Data;
                var P = new Expression.Arg("P", item.BasicPrice);
                var E = new Expression.Arg("E", item.ExpOnUse);
                var l = new Expression.Arg("l", item.Level);
                var S = new Expression.Arg("S", pick.Size);
                // The unit price comes from TaskPositionPrice, or is BasicPrice when that formula
                // is empty. It is floored at 1 when passed as P to TaskItemCount, and the
                // resulting count is at least 1.
                double unit = settings.TaskPositionPrice.IsEmpty ? item.BasicPrice : settings.TaskPositionPrice.Evaluate(L, R, E, P, S, l);
                int count = Math.Max(1, settings.TaskItemCount.EvaluateToInt(new Expression.Arg("P", Math.Max(1d, unit)), E, S, l, SF, PF, L, R));

                quest.tasks.Add(new QuestTask { type = QuestTaskType.Items_Get, itemID = item.id, itemCount = count });
                // price sums BasicPrice times count, not the formula unit price; it later serves
                // as P for the drop chance.
                price += (double)item.BasicPrice * count;

                var C = new Expression.Arg("C", count);
                // Each currency reward adds its PriceFormula for every picked item, with P here
                // being the item's BasicPrice.
                for (int i = 0; i < currency.Length; i++)
                    currency[i] += settings.CurrencyRewards[i].PriceFormula.Evaluate(L, C, E, P, l);
            }

            for (int i = 0; i < currency.Length; i++)
            {
                TaskDatabase.CurrencyReward reward = settings.CurrencyRewards[i];
                // Totals are rounded once after all items: 2.4 + 1.3 = 3.7 gives 4. A total under
                // 0.5, or a reward without Type, adds nothing.
                int count = (int)Math.Round(currency[i]);
                if (reward.Type != null && count > 0)
                    quest.rewards.Add(new QuestReward { itemID = reward.Type.id, itemCount = count, visibility = reward.Visibility });
            }

            // Sometimes items drop as well, picked from the reward list the same way.
            if (UnityEngine.Random.value < settings.ItemDropProbability.Evaluate(L, R, new Expression.Arg("P", price), PF))
            {
                // Reached only when a fresh random value falls below ItemDropProbability,
                // evaluated with P as the order's total BasicPrice; a probability of zero or less
                // never gets here.
                double rewardSize = settings.RewardSize.Evaluate(L, R);
                var RSF = new Expression.Arg("SF", rewardSize);
                // No preferred item here, and SF in these formulas is rewardSize, not the order's
                // size.
                foreach (var pick in Pick(_generator.RewardList, settings.RewardWeightFormula, rewardSize, settings.RewardPositionsMax.EvaluateToInt(L, R), level))
                {
                    ItemData item = pick.Data;
                    var P = new Expression.Arg("P", item.BasicPrice);
                    var E = new Expression.Arg("E", item.ExpOnUse);
                    var l = new Expression.Arg("l", item.Level);
                    var S = new Expression.Arg("S", pick.Size);
                    double unit = settings.RewardPositionPrice.IsEmpty ? item.BasicPrice : settings.RewardPositionPrice.Evaluate(P, S, L, E, l, R);
                    int count = Math.Max(1, settings.RewardItemCount.EvaluateToInt(S, RSF, PF, L, R, new Expression.Arg("P", Math.Max(1d, unit)), E, l));

                    // A dropped item already among the rewards, a currency included, raises that
                    // entry's count instead of adding a second entry.
                    QuestReward same = quest.rewards.Find(r => r.itemID == item.id);
                    if (same != null) same.itemCount += count;
                    else quest.rewards.Add(new QuestReward { itemID = item.id, itemCount = count });
                }
            }
            return quest;
        }

        /// <summary>
        /// Picks distinct unlocked items by weight (_first, when unlocked, before them), at least one,
        /// at most _positions, while their sizes fit in _space.
        /// </summary>
        private List<QuestItemList.Entry> Pick(QuestItemList _list, Expression _weight, double _space, int _positions, int _level, ItemData _first = null)
        {
            var result = new List<QuestItemList.Entry>();
            if (_list == null) return result;

            // Only entries with data whose Level is at or below _level can be drawn.
            var candidates = _list.Items.FindAll(e => e != null && e.Data != null && e.Data.Level <= _level);
            double used = 0;
            var first = _first != null ? candidates.Find(e => e.Id == _first.id) : null;
            // _first skips the weight and space checks. It is removed from the candidates so it
            // cannot be drawn twice.
            if (first != null)
            {
                result.Add(first);
                used += first.Size;
                candidates.Remove(first);
            }
            // Draws without repeats until max(1, _positions) entries are held or no candidates
            // remain.
            while (result.Count < Math.Max(1, _positions) && candidates.Count > 0)
            {
                double[] weights = new double[candidates.Count];
                double total = 0;
                for (int i = 0; i < candidates.Count; i++)
                {
                    var e = candidates[i];
                    // Weights are recomputed on every draw. The formula gets W, the player's held
                    // count C, item level l and player level L; negative results count as 0.
                    double w = _weight.IsEmpty ? e.Weight : _weight.Evaluate(new Expression.Arg("W", e.Weight),
                        new Expression.Arg("C", Player.Items.ItemCount(e.Id)), new Expression.Arg("l", e.Data.Level), new Expression.Arg("L", _level));
                    weights[i] = Math.Max(0d, w);
                    total += weights[i];
                }
                // When no candidate has a positive weight, drawing stops.
                if (total <= 0) break;

                // This is a roulette draw. With weights [2, 0, 3], total 5 and roll 1.5, the loop
                // stops at k = 0, since 1.5 - 2 < 0. With roll 2.5 it runs to k = 2.
                double roll = UnityEngine.Random.value * total;
                int k = 0;
                for (; k < candidates.Count - 1; k++)
                {
                    roll -= weights[k];
                    if (roll < 0) break;
                }
                while (weights[k] <= 0) k--;

                // After the step back, k points at a positive weight. A roll equal to total runs
                // to the last index even when that weight is 0, and total > 0 means a positive
                // weight lies earlier.
                var pick = candidates[k];
                // An overflowing pick ends the whole draw rather than being skipped, while the
                // first entry is kept whatever its size. With space 10 and picks of size 6 then 5,
                // only the 6 is kept.
                if (result.Count > 0 && used + pick.Size > _space) break;
                result.Add(pick);
                used += pick.Size;
                candidates.RemoveAt(k);
            }
            return result;
        }

        public override JsonObject Serialize()
        {
            JsonObject res = new JsonObject();
            JsonArray done = new JsonArray();
            foreach (int id in premadeDone) done.Add(id);
            // Only the done set is written here, as an array under pd.
            res["pd"] = done;
            return res;
        }

        public override void Deserialize(JsonObject _data)
        {
            // The set is cleared first, so a null save, or one without pd, leaves no premade quest
            // done.
            premadeDone.Clear();
            JsonArray done = _data != null ? JSONHelper.Get(_data, "pd", null as JsonArray) : null;
            if (done == null) return;
            foreach (var id in done) premadeDone.Add(Convert.ToInt32(id));
        }
    }
}
