/*
 * Turns serialized id/count pairs into new Item objects, one at a time through AsItem or the
 * explicit cast, or in bulk through AsItems.
 */
using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// An item id and count for inspector/data lists ({"id": 3, "count": 2}); becomes an Item.
    /// </summary>
    [Serializable]
    public class ItemLight
    {
        [Id(typeof(ItemDatabase))]
        public int id;
        public int count = 1;

        public Item AsItem
        {
            get { return new Item(id, count); }
        }

        public static IEnumerable<Item> AsItems(ItemLight[] _items)
        {
            var result = new List<Item>();
            if (_items == null)
                return result;
            // A null array yields an empty list, and null entries are skipped, so the result can
            // be shorter than the input.
            foreach (var item in _items)
            {
                if (item != null)
                    result.Add(item.AsItem);
            }
            return result;
        }

        public static explicit operator Item(ItemLight _item)
        {
            return _item == null ? null : _item.AsItem;
        }
    }
}
