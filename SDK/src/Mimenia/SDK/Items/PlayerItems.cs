/*
 * Keeps the player's item counts in one id-to-count dictionary and sends every change through
 * Change. Change stores the new count, raises the per-player and global update events, then either
 * plays the display effect at once or queues it. Adds and removes first merge duplicate ids, then
 * check the whole merged batch before touching any count. Holding effects needs EffectDelayBegin,
 * then EffectDelayEnd, then EffectDelayExecute with the stack End returned. Serialize and
 * Deserialize write and read the counts and Size for the player's save.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    // The inventory: counts, storage room (items of StoredCategories count against Size), change events and effects (ItemUpdatedEventEnd calls, which can be held and played later).
    public class PlayerItems : PlayerStored
    {
        public const string NameShort = "itm";
        public const string NameFull = "Items";

        public delegate void OnItemUpdate(int _id, int _count, GameObject _object, DisplayType _type, bool _isFirstItem);

        /// <summary>
        /// One recorded call of ItemUpdatedEventEnd, kept so it can be replayed later with the same
        /// arguments.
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
        /// Raised for every change of any player's items, with the owning Player, the id and the
        /// signed delta.
        /// </summary>
        public static event Action<Player, int, int> ItemsUpdatedEventGlobal;
        /// <summary>
        /// Per-player counterpart of the global event: id and signed delta, negative for removals.
        /// </summary>
        public event Action<int, int> ItemsUpdatedEvent;
        /// <summary>
        /// Receives the display effect of each change; while heldEffects is set, these calls are
        /// queued instead of made.
        /// </summary>
        public event OnItemUpdate ItemUpdatedEventEnd;

        /// <summary>
        /// Only items of these categories take storage room; items of other categories are left out
        /// of totalCount and are never blocked by Size.
        /// </summary>
        public ItemCategory[] StoredCategories = { ItemCategory.Resource, ItemCategory.Tool, ItemCategory.Decoration };
        public int Size = 100;

        private readonly Dictionary<int, int> counts = new Dictionary<int, int>();
        /// <summary>
        /// Non-null only between EffectDelayBegin and EffectDelayEnd; Change queues effects here
        /// instead of playing them.
        /// </summary>
        private EffectStack heldEffects;

        /// <summary>
        /// Each access builds a new Item from the current count, and the inventory keeps plain
        /// ints, so changing the returned Item leaves the inventory as it was.
        /// </summary>
        public Item Coins { get { return new Item(ItemDatabase.instance.coinsId, ItemCount(ItemDatabase.instance.coinsId)); } }
        public Item Gems { get { return new Item(ItemDatabase.instance.gemsId, ItemCount(ItemDatabase.instance.gemsId)); } }
        public Item Experience { get { return new Item(ItemDatabase.instance.expId, ItemCount(ItemDatabase.instance.expId)); } }

        public int ItemCount(int _id)
        {
            int count;
            // An id never changed reads as 0; an id removed down to zero keeps its key with a
            // count of 0.
            return counts.TryGetValue(_id, out count) ? count : 0;
        }

        public bool IsStored(int _id)
        {
            var data = ItemDatabase.instance[_id];
            // Ids the database does not know are treated as not stored, so they never count
            // against Size.
            return data != null && Array.IndexOf(StoredCategories, data.Category) >= 0;
        }

        /// <summary>
        /// Sums only stored items; e.g. counts {1: 30, 2: 5, 3: 500} where only ids 1 and 2 are
        /// stored give 35.
        /// </summary>
        public int totalCount()
        {
            var total = 0;
            foreach (var pair in counts)
            {
                if (IsStored(pair.Key))
                    total += pair.Value;
            }
            return total;
        }

        // Copies of the held items of a category.
        public List<Item> GetItemTypesByCategory(ItemCategory _category)
        {
            var result = new List<Item>();
            foreach (var pair in counts)
            {
                var data = ItemDatabase.instance[pair.Key];
                // Entries whose count fell to 0 are skipped, because removal leaves the key in
                // place.
                if (pair.Value > 0 && data != null && data.Category == _category)
                    result.Add(new Item(pair.Key, pair.Value));
            }
            return result;
        }

        public bool CanAddItems(IEnumerable<Item> _items, ProcessMethod _method)
        {
            // Only Reject and OnBubbleClick check the room; every other method always allows the
            // add, even past Size.
            if (_method != ProcessMethod.Reject && _method != ProcessMethod.OnBubbleClick)
                return true;

            var added = 0;
            foreach (var item in _items)
            {
                // Non-positive counts and unstored items take no room.
                if (item.Count > 0 && IsStored(item.id))
                    added += item.Count;
            }
            // A batch with no stored items always passes, even when the store is already over
            // Size; e.g. with a total of 95 and Size 100, adding 5 stored items passes and adding
            // 6 fails.
            return added == 0 || totalCount() + added <= Size;
        }

        public bool CanRemoveItem(Item _item)
        {
            return ItemCount(_item.id) >= _item.Count;
        }

        public bool AddItem(int _id, int _count, GameObject _source, ProcessMethod _method = ProcessMethod.NoCheck, DisplayType _display = DisplayType.Default)
        {
            return AddItems(new[] { new Item(_id, _count) }, _source, _method, _display);
        }

        public bool AddItem(Item _item, GameObject _source, ProcessMethod _method = ProcessMethod.NoCheck, DisplayType _display = DisplayType.Default)
        {
            return AddItems(new[] { _item }, _source, _method, _display);
        }

        // All or, with Reject/OnBubbleClick when the stored items do not fit, nothing.
        public bool AddItems(IEnumerable<Item> _items, GameObject _source, ProcessMethod _method = ProcessMethod.NoCheck, DisplayType _display = DisplayType.Default)
        {
            var list = new List<Item>();
            // Merging first lets the room check and the applied changes see one summed entry per
            // id.
            AddItemsToListWithoutDuplicates(_items, list);
            if (!CanAddItems(list, _method))
            {
                // OnBubbleClick also opens the storage-extension UI before failing; Reject fails
                // without it.
                if (_method == ProcessMethod.OnBubbleClick)
                    UIExtendStorageInterface.Show();
                return false;
            }

            foreach (var item in list)
            {
                // Zero or negative counts are skipped, so AddItems never lowers a count.
                if (item.Count > 0)
                    Change(item.id, item.Count, _source, _method == ProcessMethod.Silent ? DisplayType.NoEffects : _display);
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

        // All or, when any is short, nothing.
        public bool RemoveItems(IEnumerable<Item> _items, GameObject _source, string _reason)
        {
            var list = new List<Item>();
            AddItemsToListWithoutDuplicates(_items, list);
            // The check runs on the merged sums, so two entries of 3 for an id held 5 times fail
            // together (6 > 5) and nothing is removed.
            if (!list.TrueForAll(CanRemoveItem))
                return false;

            foreach (var item in list)
            {
                if (item.Count > 0)
                    Change(item.id, -item.Count, _source, DisplayType.Default);
            }
            return true;
        }

        private void Change(int _id, int _delta, GameObject _source, DisplayType _display)
        {
            // An id counts as first only when it has no key yet; after removal to zero the key
            // remains, so a later add is not reported as first.
            var isFirst = !counts.ContainsKey(_id);
            // Change sets no lower bound; RemoveItems checks the counts before calling it.
            counts[_id] = ItemCount(_id) + _delta;

            // The events fire after the count is stored, so handlers reading ItemCount see the new
            // value.
            ItemsUpdatedEvent.Execute(_id, _delta);
            ItemsUpdatedEventGlobal.Execute(Player, _id, _delta);

            // IsFirstItem is true only for a positive change to an id that had no key.
            var effect = new OnItemUpdateStack(_id, _delta, _source, _display, isFirst && _delta > 0);
            if (heldEffects != null)
                heldEffects.Stack.Add(effect);
            else
                PlayEffect(effect);

            // The level check runs after the effect is played or queued, and only for positive
            // experience changes.
            if (_delta > 0 && _id == ItemDatabase.instance.expId)
                Player.CheckLevelUp();
        }

        private void PlayEffect(OnItemUpdateStack _effect)
        {
            if (ItemUpdatedEventEnd != null)
                ItemUpdatedEventEnd(_effect.ID, _effect.Count, _effect.Object, _effect.Type, _effect.IsFirstItem);
        }

        public void EffectDelayBegin()
        {
            // A nested Begin keeps the existing stack, so one End collects everything since the
            // first Begin.
            if (heldEffects == null)
                heldEffects = new EffectStack();
        }

        public EffectStack EffectDelayEnd()
        {
            // Without a Begin this returns an empty stack; after it, Change plays effects directly
            // again.
            var held = heldEffects ?? new EffectStack();
            heldEffects = null;
            return held;
        }

        public void EffectDelayExecute(EffectStack _effects)
        {
            // Plays effects in the order the changes happened; the stack is not emptied, so
            // executing it twice replays every effect.
            _effects.Stack.ForEach(PlayEffect);
        }

        // Adds copies of _source to _list, summing the counts of one id.
        public static void AddItemsToListWithoutDuplicates(IEnumerable<Item> _source, List<Item> _list)
        {
            foreach (var item in _source)
            {
                // Find is a linear search, so merging n items takes O(n²); e.g.
                // [{7,2},{7,3},{9,1}] becomes [{7,5},{9,1}], and the Items in _source are not
                // changed.
                var existing = _list.Find(x => x.id == item.id);
                if (existing != null)
                    existing.Count += item.Count;
                else
                    _list.Add(new Item(item.id, item.Count));
            }
        }

        // Grants a paid bank bundle; only the billing path calls it, after the store confirmed the payment.
        public static void purchase(string _productId)
        {
            // An unknown product id is logged and grants nothing; no purchase is recorded and
            // nothing is saved.
            var good = BankAssets.getBundle(_productId);
            if (good == null)
            {
                Debug.LogError("Unknown bundle bought: " + _productId);
                return;
            }

            // NoCheck skips the storage check, so a bought bundle is always granted, even past
            // Size.
            Player.Current.Items.AddItem(good.id, good.amount, null, ProcessMethod.NoCheck, DisplayType.Normal);
            BankAssets.addBuy(_productId);
            Statistics.TrackPurchase(good);
            // Save writes nothing unless Current is loaded and its own city is the one shown.
            Player.Current.Save();
        }

        public override JsonObject Serialize()
        {
            var items = new JsonObject();
            foreach (var pair in counts)
                items[pair.Key.ToString()] = pair.Value;
            return new JsonObject { { "i", items }, { "s", Size } };
        }

        public override void Deserialize(JsonObject _data)
        {
            // Counts are cleared first, so ids missing from the save do not survive a reload.
            counts.Clear();
            // A missing "s" keeps the current Size instead of resetting it.
            Size = _data.Get("s", Size);
            var items = _data.Get("i", (JsonObject)null);
            if (items == null)
                return;

            foreach (var pair in items)
                counts[int.Parse(pair.Key)] = pair.Value.Cast(0);
        }
    }
}
