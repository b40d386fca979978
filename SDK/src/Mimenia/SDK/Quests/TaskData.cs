using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// A quest generator (TaskDatabase entry): the kind of quests it makes (Category, whose
    /// settings in TaskDatabase.Settings price them), the items it may ask for (RequestList) and
    /// give (RewardList), and premade quests given first, in order (ids in QuestDatabase).
    /// </summary>
    [Serializable]
    public class TaskData : DatabaseEntry
    {
        public QuestType Category;
        public QuestItemList RequestList = new QuestItemList();
        public QuestItemList RewardList = new QuestItemList();
        [Id(typeof(QuestDatabase))]
        public List<int> premadeQuests = new List<int>();

        /// <summary>
        /// The premade quests from QuestDatabase, in order (unknown ids skipped).
        /// </summary>
        public List<QuestData> PremadeQuests
        {
            get
            {
                var result = new List<QuestData>(premadeQuests.Count);
                var db = QuestDatabase.instance;
                if (db == null)
                    return result;
                foreach (var questId in premadeQuests)
                {
                    var quest = db[questId];
                    if (quest != null)
                        result.Add(quest);
                }
                return result;
            }
        }

        public override List<ScriptableObject> ComponentList()
        {
            return null;
        }

        public override string GetCategoryKey()
        {
            return Category.ToString();
        }

        public override byte GetCategoryID()
        {
            return (byte)Category;
        }

        public override void SetCategory(byte _categoryID)
        {
            Category = (QuestType)_categoryID;
        }
    }
}
