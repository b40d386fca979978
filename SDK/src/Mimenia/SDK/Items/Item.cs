/*
 * A serializable pair of item ID and count, with database lookups done on every access.
 */
using System;

namespace Mimenia.SDK.Items
{
    // An amount of one item type; saved as {"i": id, "c": count}.
    [Serializable]
    public class Item : ISerializable<JsonObject>
    {
        public int id;
        public int Count;

        public Item()
        {
        }

        public Item(int _id, int _count = 1)
        {
            id = _id;
            Count = _count;
        }

        public Item(ItemData _data, int _count) : this(_data.id, _count)
        {
        }

        public Item(JsonObject _data)
        {
            Deserialize(_data);
        }

        /// <summary>
        /// Looks the ID up in ItemDatabase on each read; Category and name go through it too.
        /// </summary>
        public ItemData Data { get { return ItemDatabase.instance[id]; } }
        public ItemCategory Category { get { return Data.Category; } }
        public string name { get { return Data.name; } }

        public JsonObject Serialize()
        {
            return new JsonObject { { "i", id }, { "c", Count } };
        }

        public void Deserialize(JsonObject _data)
        {
            // Missing keys become 0.
            id = _data.Get("i", 0);
            Count = _data.Get("c", 0);
        }

        /// <summary>
        /// Returns a new Item and leaves the operand unchanged: 3 of item 7 plus 2 gives a new Item
        /// with Count 5.
        /// </summary>
        public static Item operator +(Item _item, int _count)
        {
            return new Item(_item.id, _item.Count + _count);
        }
    }
}
