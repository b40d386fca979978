using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Items a quest generator may ask for or give, with their pick weight and the room each takes
    /// in an order.
    /// </summary>
    [Serializable]
    public class QuestItemList
    {
        public List<Entry> Items = new List<Entry>();

        [Serializable]
        public class Entry
        {
            [Id(typeof(ItemDatabase))] public int Id;
            public float Weight = 1f;
            public float Size = 1f;

            public ItemData Data
            {
                get { return ItemDatabase.instance[Id]; }
            }
        }

        public List<ItemData> GetItems()
        {
            var result = new List<ItemData>(Items.Count);
            foreach (var e in Items)
            {
                ItemData data = e != null ? e.Data : null;
                if (data != null) result.Add(data);
            }
            return result;
        }
    }
}
