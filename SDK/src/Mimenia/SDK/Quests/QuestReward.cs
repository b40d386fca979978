/*
 * Holds one quest reward, a count of one item with a type and a visibility, and converts it to and
 * from a small JSON object with one-letter keys; Clone copies every field.
 */
using System;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Quests
{
    [Serializable]
    public class QuestReward : ISerializable<JsonObject>
    {
        public QuestRewardType type = QuestRewardType.Items;
        public int itemID;
        public int itemCount;
        public QuestRewardVisibility visibility = QuestRewardVisibility.Normal;

        /// <summary>
        /// Every read builds a new Item from itemID and itemCount, so changing the returned Item
        /// leaves this reward as it was.
        /// </summary>
        public Item Item
        {
            get { return new Item(itemID, itemCount); }
        }

        public QuestReward Clone()
        {
            return new QuestReward { type = type, itemID = itemID, itemCount = itemCount, visibility = visibility };
        }

        public JsonObject Serialize()
        {
            JsonObject res = new JsonObject();
            res["t"] = (int)type;
            res["i"] = itemID;
            res["c"] = itemCount;
            // The v key is written only when visibility differs from Normal; Deserialize passes 0
            // as the default for every key.
            if (visibility != QuestRewardVisibility.Normal)
                res["v"] = (int)visibility;
            return res;
        }

        public void Deserialize(JsonObject _data)
        {
            type = (QuestRewardType)JSONHelper.Get(_data, "t", 0);
            itemID = JSONHelper.Get(_data, "i", 0);
            itemCount = JSONHelper.Get(_data, "c", 0);
            visibility = (QuestRewardVisibility)JSONHelper.Get(_data, "v", 0);
        }
    }
}
