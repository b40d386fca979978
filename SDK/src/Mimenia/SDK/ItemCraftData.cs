using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK
{
    /// <summary>
    /// A recipe: the Item made, the Components it uses and the craft Time in seconds.
    /// Data: {"Item": {"id": 5, "Count": 1}, "Components": [{"id": 4, "Count": 2}], "Time": 60}.
    /// </summary>
    [Serializable]
    public class ItemCraftData
    {
        public Item Item = new Item();
        public List<Item> Components = new List<Item>();
        public int Time;

        public ItemCraftData()
        {
        }

        /// <summary>
        /// The recipe of one unit of an item, with no components and no time.
        /// </summary>
        public ItemCraftData(ItemData _item)
        {
            Item = new Item(_item, 1);
        }
    }
}
