using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// The player's inventory: item counts, the storage capacity, change events and the item
    /// effects (an effect is one ItemUpdatedEventEnd call; it can be held back and played later).
    /// Items whose category is in StoredCategories count against Size.
    /// </summary>
    public class PlayerItems : PlayerStored
    {
        public const string NameShort = "itm";
        public const string NameFull = "Items";

        public delegate void OnItemUpdate(int _id, int _count, GameObject _object, DisplayType _type, bool _isFirstItem);

        /// <summary>
        /// One held effect: the item, the change (negative for a removal), where it comes from.
        /// </summary>
        public class OnItemUpdateStack
        {
            public int ID;
            public int Count;
            public GameObject Object;
            public DisplayType Type;
            public bool IsFirstItem;

            public OnItemUpdateStack(int _id, int _count, GameObject _object, DisplayType _type, bool _isFirstItem)
            {
                ID = _id;
                Count = _count;
                Object = _object;
                Type = _type;
                IsFirstItem = _isFirstItem;
            }
        }

        public class EffectStack
        {
            public List<OnItemUpdateStack> Stack = new List<OnItemUpdateStack>();
        }

        /// <summary>
        /// Any player's item change: player, item id, change.
        /// </summary>
        public static event Action<Player, int, int> ItemsUpdatedEventGlobal;

        /// <summary>
        /// Item id and change, raised at once on every change.
        /// </summary>
        public event Action<int, int> ItemsUpdatedEvent;

        /// <summary>
        /// Item id, change, source object, display and first-time flag, raised when the effect
        /// plays (at once, or later when effects are held).
        /// </summary>
        public event OnItemUpdate ItemUpdatedEventEnd;

        /// <summary>
        /// Item categories that take storage room.
        /// </summary>
        public ItemCategory[] StoredCategories = new ItemCategory[0];

        /// <summary>
        /// Storage capacity of a new player.
        /// </summary>
        [SerializeField]
        private int baseSize = 100;

        private int size = -1;
        private readonly Dictionary<int, int> counts = new Dictionary<int, int>();
        private EffectStack heldEffects;

        public int Size
        {
            get { return size < 0 ? baseSize : size; }
            set { size = value; }
        }

        public Item Coins
        {
            get { return AsItem(ItemDatabase.instance.coinsId); }
        }

        public Item Gems
        {
            get { return AsItem(ItemDatabase.instance.gemsId); }
        }

        public Item Experience
        {
            get { return AsItem(ItemDatabase.instance.expId); }
        }

        private Item AsItem(int _id)
        {
            return new Item(_id, ItemCount(_id));
        }

        public int ItemCount(int _id)
        {
            int count;
            return counts.TryGetValue(_id, out count) ? count : 0;
        }

        public bool IsStored(int _id)
        {
            var data = ItemDatabase.instance != null ? ItemDatabase.instance[_id] : null;
            return data != null && Array.IndexOf(StoredCategories, data.Category) >= 0;
        }

        /// <summary>
        /// Items that take storage room.
        /// </summary>
        public int totalCount()
        {
            var total = 0;
            foreach (var pair in counts)
            {
                if (pair.Value > 0 && IsStored(pair.Key))
                    total += pair.Value;
            }
            return total;
        }

        /// <summary>
        /// Copies of the held items of one category, by id.
        /// </summary>
        public List<Item> GetItemTypesByCategory(ItemCategory _category)
        {
            var ids = new List<int>(counts.Keys);
            ids.Sort();
            var result = new List<Item>();
            foreach (var id in ids)
            {
                var data = ItemDatabase.instance != null ? ItemDatabase.instance[id] : null;
                if (counts[id] > 0 && data != null && data.Category.Equals(_category))
                    result.Add(new Item(id, counts[id]));
            }
            return result;
        }

        private static bool ChecksRoom(ProcessMethod _method)
        {
            return _method == ProcessMethod.Reject || _method == ProcessMethod.OnBubbleClick;
        }

        public bool CanAddItems(IEnumerable<Item> _items, ProcessMethod _method)
        {
            if (!ChecksRoom(_method))
                return true;

            var added = 0;
            foreach (var item in _items)
            {
                if (item != null && item.Count > 0 && IsStored(item.id))
                    added += item.Count;
            }
            return added == 0 || totalCount() + added <= Size;
        }

        public bool CanRemoveItem(Item _item)
        {
            return _item == null || ItemCount(_item.id) >= _item.Count;
        }

        public bool AddItem(int _id, int _count, GameObject _source, ProcessMethod _method = ProcessMethod.NoCheck, DisplayType _display = DisplayType.Default)
        {
            return AddItems(new[] { new Item(_id, _count) }, _source, _method, _display);
        }

        public bool AddItem(Item _item, GameObject _source, ProcessMethod _method = ProcessMethod.NoCheck, DisplayType _display = DisplayType.Default)
        {
            return AddItems(new[] { _item }, _source, _method, _display);
        }

        /// <summary>
        /// Adds all items, or with Reject/OnBubbleClick nothing when the stored ones do not fit.
        /// </summary>
        public bool AddItems(IEnumerable<Item> _items, GameObject _source, ProcessMethod _method = ProcessMethod.NoCheck, DisplayType _display = DisplayType.Default)
        {
            var list = new List<Item>();
            AddItemsToListWithoutDuplicates(_items, list);

            if (!CanAddItems(list, _method))
            {
                if (_method == ProcessMethod.OnBubbleClick && Player.IsCurrent())
                    UIExtendStorageInterface.Show();
                return false;
            }

            var display = _method == ProcessMethod.Silent ? DisplayType.NoEffects : _display;
            foreach (var item in list)
            {
                if (item.Count > 0)
                    Change(item.id, item.Count, _source, display);
            }
            return true;
        }

        public bool RemoveItem(int _id, int _count)
        {
            return RemoveItems(new[] { new Item(_id, _count) }, null, null);
        }

        public bool RemoveItem(Item _item, GameObject _source, string _reason = null)
        {
            return RemoveItems(new[] { _item }, _source, _reason);
        }

        /// <summary>
        /// Takes all items, or nothing when any of them is short.
        /// </summary>
        public bool RemoveItems(IEnumerable<Item> _items, GameObject _source, string _reason)
        {
            var list = new List<Item>();
            AddItemsToListWithoutDuplicates(_items, list);

            foreach (var item in list)
            {
                if (!CanRemoveItem(item))
                    return false;
            }

            foreach (var item in list)
            {
                if (item.Count > 0)
                    Change(item.id, -item.Count, _source, DisplayType.Default);
            }
            return true;
        }

        private void Change(int _id, int _delta, GameObject _source, DisplayType _display)
        {
            var isFirst = !counts.ContainsKey(_id);
            counts[_id] = ItemCount(_id) + _delta;

            ItemsUpdatedEvent.Execute(_id, _delta);
            ItemsUpdatedEventGlobal.Execute(Player, _id, _delta);

            var effect = new OnItemUpdateStack(_id, _delta, _source, _display, isFirst && _delta > 0);
            if (heldEffects != null)
                heldEffects.Stack.Add(effect);
            else
                PlayEffect(effect);

            if (_delta > 0 && Player != null && ItemDatabase.instance != null && _id == ItemDatabase.instance.expId)
                Player.CheckLevelUp();
        }

        private void PlayEffect(OnItemUpdateStack _effect)
        {
            if (ItemUpdatedEventEnd != null)
                ItemUpdatedEventEnd(_effect.ID, _effect.Count, _effect.Object, _effect.Type, _effect.IsFirstItem);
        }

        /// <summary>
        /// Holds the effects of the following changes until EffectDelayEnd.
        /// </summary>
        public void EffectDelayBegin()
        {
            if (heldEffects == null)
                heldEffects = new EffectStack();
        }

        /// <summary>
        /// Stops holding and hands over the held effects (to play with EffectDelayExecute).
        /// </summary>
        public EffectStack EffectDelayEnd()
        {
            var held = heldEffects ?? new EffectStack();
            heldEffects = null;
            return held;
        }

        public void EffectDelayExecute(EffectStack _effects)
        {
            if (_effects == null)
                return;

            foreach (var effect in _effects.Stack)
                PlayEffect(effect);
        }

        /// <summary>
        /// Adds copies of _source into _list, adding up the counts of the same id.
        /// </summary>
        public static void AddItemsToListWithoutDuplicates(IEnumerable<Item> _source, List<Item> _list)
        {
            if (_source == null)
                return;

            foreach (var item in _source)
            {
                if (item == null)
                    continue;

                var existing = _list.Find(x => x != null && x.id == item.id);
                if (existing != null)
                    existing.Count += item.Count;
                else
                    _list.Add(new Item(item.id, item.Count));
            }
        }

        /// <summary>
        /// Grants a paid bank bundle to the current player. Only the billing path calls it, once
        /// the store has confirmed the payment.
        /// </summary>
        public static void purchase(string _productId)
        {
            var good = BankAssets.getBundle(_productId);
            if (good == null || Player.Current == null)
            {
                Debug.LogError("Unknown bundle bought: " + _productId);
                return;
            }

            Player.Current.Items.AddItem(good.id, good.amount, null, ProcessMethod.NoCheck, DisplayType.Normal);
            BankAssets.addBuy(_productId);
            Statistics.TrackPurchase(good);
            Player.Current.Save();
        }

        public override JsonObject Serialize()
        {
            var items = new JsonObject();
            foreach (var pair in counts)
                items[pair.Key.ToString()] = pair.Value;

            var json = new JsonObject();
            json["i"] = items;
            if (size >= 0)
                json["s"] = size;
            return json;
        }

        public override void BeforeDeserialize()
        {
            counts.Clear();
            size = -1;
            heldEffects = null;
        }

        public override void Deserialize(JsonObject _data)
        {
            counts.Clear();
            size = _data.Get("s", -1);

            var items = _data.Get("i", (JsonObject)null);
            if (items == null)
                return;

            foreach (var pair in items)
            {
                int id;
                if (int.TryParse(pair.Key, out id))
                    counts[id] = pair.Value.Cast(0);
            }
        }
    }
}
