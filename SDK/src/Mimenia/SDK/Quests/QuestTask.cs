using System;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// One requirement of a quest: itemCount of itemID (an item or, for Entity_Get, an entity id).
    /// </summary>
    [Serializable]
    public class QuestTask : ISerializable<JsonObject>
    {
        public QuestTaskType type;
        public int itemID;
        public int itemCount;
        [NonSerialized] public int progress;

        /// <summary>Item count seen last, for counting used items (Items_Use).</summary>
        [NonSerialized] internal int lastSeen = -1;

        public bool IsItem
        {
            get { return type == QuestTaskType.Items_Get || type == QuestTaskType.Items_Sell || type == QuestTaskType.Items_Use; }
        }

        /// <summary>Get and sell tasks are handed in: their items are taken when the quest is done.</summary>
        public bool IsHandedIn
        {
            get { return type == QuestTaskType.Items_Get || type == QuestTaskType.Items_Sell; }
        }

        public Item Item
        {
            get { return new Item(itemID, itemCount); }
        }

        public ItemData Data
        {
            get { return IsItem ? ItemDatabase.instance[itemID] : null; }
        }

        /// <summary>
        /// Get and sell tasks are done while the player holds the items; the others when progress
        /// reaches the count.
        /// </summary>
        public bool IsDone(Player _player)
        {
            if (IsHandedIn)
                return _player != null && _player.Items.ItemCount(itemID) >= itemCount;
            return progress >= itemCount;
        }

        public QuestTask Clone()
        {
            return new QuestTask { type = type, itemID = itemID, itemCount = itemCount, progress = progress };
        }

        public JsonObject Serialize()
        {
            JsonObject res = new JsonObject();
            res["t"] = (int)type;
            res["i"] = itemID;
            res["c"] = itemCount;
            if (progress != 0 && QuestConnections.NeedSaveProgress(type))
                res["p"] = progress;
            return res;
        }

        public void Deserialize(JsonObject _data)
        {
            type = (QuestTaskType)JSONHelper.Get(_data, "t", 0);
            itemID = JSONHelper.Get(_data, "i", 0);
            itemCount = JSONHelper.Get(_data, "c", 0);
            progress = JSONHelper.Get(_data, "p", 0);
        }
    }
}
