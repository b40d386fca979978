using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// A quest held by a quest giver (board slot, citizen, port box...): what to hand in, what it
    /// gives, and where it stands. Registered with a TaskManagerBasic (Player.Tasks).
    /// </summary>
    public class QuestInfo : ISerializable<JsonObject>
    {
        public QuestType type;
        public List<QuestTask> tasks = new List<QuestTask>();
        public List<QuestReward> rewards = new List<QuestReward>();
        /// <summary>Clocks time a rejected quest waits until; -1 once that wait is over.</summary>
        public long time;
        public byte questGiver;
        public QuestState state = QuestState.Pending;
        public QuestComplexity complex;
        /// <summary>Id of the TaskData that made it, -1 if none.</summary>
        public int generator = -1;
        /// <summary>Id of the premade QuestData it was made from, -1 if none.</summary>
        public int premade = -1;

        [NonSerialized] internal TaskManagerBasic manager;
        [NonSerialized] internal bool lastReady;

        public QuestInfo()
        {
        }

        /// <summary>
        /// A fresh copy of a premade quest.
        /// </summary>
        public QuestInfo(QuestData _data)
        {
            premade = _data.id;
            complex = QuestComplexity.Premade;
            questGiver = _data.questGiver;
            foreach (var t in _data.tasks) tasks.Add(t.Clone());
            foreach (var r in _data.rewards) rewards.Add(r.Clone());
        }

        /// <summary>
        /// True while every task is done: the player holds the items of the get/sell tasks.
        /// </summary>
        public bool ready
        {
            get
            {
                Player player = manager != null && manager.Player != null ? manager.Player : Player.Current;
                foreach (var t in tasks)
                    if (!t.IsDone(player)) return false;
                return true;
            }
        }

        public bool IsSkipable
        {
            get { return complex != QuestComplexity.Premade; }
        }

        public JsonObject Serialize()
        {
            JsonObject res = new JsonObject();
            res["y"] = (int)type;
            res["g"] = (int)questGiver;
            res["s"] = (int)state;
            if (complex != QuestComplexity.Generated) res["c"] = (int)complex;
            if (time != 0) res["tm"] = time;
            if (generator >= 0) res["gen"] = generator;
            if (premade >= 0) res["pq"] = premade;

            JsonArray jTasks = new JsonArray();
            foreach (var t in tasks) jTasks.Add(t.Serialize());
            res["t"] = jTasks;

            JsonArray jRewards = new JsonArray();
            foreach (var r in rewards) jRewards.Add(r.Serialize());
            res["r"] = jRewards;
            return res;
        }

        public void Deserialize(JsonObject _data)
        {
            type = (QuestType)JSONHelper.Get(_data, "y", 0);
            questGiver = (byte)JSONHelper.Get(_data, "g", 0);
            state = (QuestState)JSONHelper.Get(_data, "s", 0);
            complex = (QuestComplexity)JSONHelper.Get(_data, "c", 0);
            time = JSONHelper.Get(_data, "tm", 0L);
            generator = JSONHelper.Get(_data, "gen", -1);
            premade = JSONHelper.Get(_data, "pq", -1);

            tasks.Clear();
            JsonArray jTasks = JSONHelper.Get(_data, "t", null as JsonArray);
            if (jTasks != null)
                foreach (var o in jTasks)
                {
                    var t = new QuestTask();
                    t.Deserialize((JsonObject)o);
                    tasks.Add(t);
                }

            rewards.Clear();
            JsonArray jRewards = JSONHelper.Get(_data, "r", null as JsonArray);
            if (jRewards != null)
                foreach (var o in jRewards)
                {
                    var r = new QuestReward();
                    r.Deserialize((JsonObject)o);
                    rewards.Add(r);
                }
        }
    }
}
