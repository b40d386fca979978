using System;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// An amount of one item type: the database id and a count. Saved as {"i": id, "c": count}.
    /// </summary>
    [Serializable]
    public class Item : ISerializable<JsonObject>
    {
        [Id(typeof(ItemDatabase))]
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

        public Item(ItemData _data, int _count)
        {
            id = _data != null ? _data.id : 0;
            Count = _count;
        }

        public Item(JsonObject _data)
        {
            Deserialize(_data);
        }

        /// <summary>
        /// The database entry, or null for an unknown id.
        /// </summary>
        public ItemData Data
        {
            get { return ItemDatabase.instance != null ? ItemDatabase.instance[id] : null; }
        }

        public ItemCategory Category
        {
            get { var data = Data; return data != null ? data.Category : default(ItemCategory); }
        }

        public string name
        {
            get { var data = Data; return data != null ? data.name : id.ToString(); }
        }

        public JsonObject Serialize()
        {
            var json = new JsonObject();
            json["i"] = id;
            json["c"] = Count;
            return json;
        }

        public void Deserialize(JsonObject _data)
        {
            id = _data.Get("i", 0);
            Count = _data.Get("c", 0);
        }

        /// <summary>
        /// A new item of the same type with the count raised by _count.
        /// </summary>
        public static Item operator +(Item _item, int _count)
        {
            return new Item(_item.id, _item.Count + _count);
        }
    }
}
