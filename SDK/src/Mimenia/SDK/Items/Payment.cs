using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    // Charges the current player: a held price is taken at once; otherwise nothing is taken, the
    // missing part is offered for gems (the need-items window, whose OK pays again) or, without
    // the gems, the bank opens.
    public static class Payment
    {
        public delegate void EventHandler();

        public static void Pay(Item _price, EventHandler _onSuccess, EventHandler _onFail = null, GameObject _source = null, string _reason = null)
        {
            Pay(new List<Item> { _price }, _onSuccess, _onFail, _source, _reason);
        }

        public static void Pay(IList<Item> _price, EventHandler _onSuccess, EventHandler _onFail = null, GameObject _source = null, string _reason = null)
        {
            if (Player.Current.Items.RemoveItems(_price, _source, _reason))
            {
                Call(_onSuccess);
                return;
            }

            var shortage = GetShortage(_price);
            if (CanBuyWithGems(shortage))
                GUIManager.Instance.GetWindow<UINeedBuyItem>().Show(_price, () => Pay(_price, _onSuccess, _onFail, _source, _reason), _onFail);
            else
                OpenBank(shortage, _reason, _onFail);
        }

        // Buys for gems what the player lacks of _items; without the gems nothing is bought and the bank opens.
        public static void PurchaseShortage(List<Item> _items, EventHandler _onSuccess, EventHandler _onFail = null, GameObject _source = null, string _reason = null)
        {
            var shortage = GetShortage(_items);
            if (!CanBuyWithGems(shortage))
            {
                OpenBank(shortage, _reason, _onFail);
                return;
            }

            var items = Player.Current.Items;
            items.RemoveItem(new Item(items.Gems.id, GetHardPrice(shortage)), _source, _reason);
            items.AddItems(shortage, _source, ProcessMethod.NoCheck, DisplayType.Normal);
            Call(_onSuccess);
        }

        // Gems for _item: its coin value (BasicPrice, at least 1 a unit) over a gem's, rounded up; at least 1.
        public static int GetHardPrice(Item _item)
        {
            var gems = Player.Current.Items.Gems;
            if (_item.Count <= 0 || _item.id == gems.id)
                return Math.Max(0, _item.Count);

            var value = (double)_item.Count * Math.Max(1, _item.Data.BasicPrice) / Math.Max(1, gems.Data.BasicPrice);
            return Math.Max(1, (int)Math.Ceiling(value));
        }

        private static int GetHardPrice(List<Item> _items)
        {
            var price = 0;
            _items.ForEach(x => price += GetHardPrice(x));
            return price;
        }

        private static List<Item> GetShortage(IEnumerable<Item> _cost)
        {
            var cost = new List<Item>();
            PlayerItems.AddItemsToListWithoutDuplicates(_cost, cost);
            var shortage = new List<Item>();
            foreach (var item in cost)
            {
                var missing = item.Count - Player.Current.Items.ItemCount(item.id);
                if (missing > 0)
                    shortage.Add(new Item(item.id, missing));
            }
            return shortage;
        }

        // Gems are not sold for gems.
        private static bool CanBuyWithGems(List<Item> _shortage)
        {
            var gems = Player.Current.Items.Gems;
            return !_shortage.Exists(x => x.id == gems.id) && gems.Count >= GetHardPrice(_shortage);
        }

        private static void OpenBank(List<Item> _shortage, string _reason, EventHandler _onFail)
        {
            var coinsId = Player.Current.Items.Coins.id;
            if (_shortage.TrueForAll(x => x.id == coinsId))
                UIBank.ShowCoin(_reason ?? "Payment");
            else
                UIBank.ShowGem(_reason ?? "Payment");
            Call(_onFail);
        }

        private static void Call(EventHandler _handler)
        {
            if (_handler != null)
                _handler();
        }
    }
}
