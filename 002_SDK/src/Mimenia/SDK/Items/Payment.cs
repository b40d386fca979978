using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// Charges the current player. A price the player holds is taken at once; otherwise nothing is
    /// taken: the missing part is offered for gems (the need-items window, whose OK pays again),
    /// and without enough gems the bank opens.
    /// </summary>
    public static class Payment
    {
        public delegate void EventHandler();

        public static void Pay(Item _price, EventHandler _onSuccess, EventHandler _onFail = null, GameObject _source = null, string _reason = null)
        {
            Pay(new List<Item> { _price }, _onSuccess, _onFail, _source, _reason);
        }

        public static void Pay(IList<Item> _price, EventHandler _onSuccess, EventHandler _onFail = null, GameObject _source = null, string _reason = null)
        {
            var player = Player.Current;
            if (player == null)
            {
                Call(_onFail);
                return;
            }

            var cost = new List<Item>();
            PlayerItems.AddItemsToListWithoutDuplicates(_price, cost);

            if (player.Items.RemoveItems(cost, _source, _reason))
            {
                Call(_onSuccess);
                return;
            }

            var shortage = GetShortage(cost);
            var window = GUIManager.Instance != null ? GUIManager.Instance.GetWindow<UINeedBuyItem>() : null;
            if (!CanBuyWithGems(shortage) || window == null)
            {
                OpenBank(shortage, _reason);
                Call(_onFail);
                return;
            }

            window.Show(cost, () => Pay(cost, _onSuccess, _onFail, _source, _reason), _onFail);
        }

        /// <summary>
        /// Buys for gems what the player lacks of _items (the items themselves are not taken).
        /// Without enough gems nothing is bought and the bank opens.
        /// </summary>
        public static void PurchaseShortage(List<Item> _items, EventHandler _onSuccess, EventHandler _onFail = null, GameObject _source = null, string _reason = null)
        {
            var player = Player.Current;
            if (player == null)
            {
                Call(_onFail);
                return;
            }

            var cost = new List<Item>();
            PlayerItems.AddItemsToListWithoutDuplicates(_items, cost);
            var shortage = GetShortage(cost);

            if (shortage.Count == 0)
            {
                Call(_onSuccess);
                return;
            }

            if (!CanBuyWithGems(shortage))
            {
                OpenBank(shortage, _reason);
                Call(_onFail);
                return;
            }

            player.Items.RemoveItem(new Item(player.Items.Gems.id, GetHardPrice(shortage)), _source, _reason);
            player.Items.AddItems(shortage, _source, ProcessMethod.NoCheck, DisplayType.Normal);
            Call(_onSuccess);
        }

        /// <summary>
        /// Gems asked for _item: its value in coins (BasicPrice, at least 1 a unit) over the coin
        /// value of a gem (the gems' BasicPrice), rounded up; at least one gem.
        /// </summary>
        public static int GetHardPrice(Item _item)
        {
            if (_item == null || _item.Count <= 0)
                return 0;

            var gems = new Item(Player.Current.Items.Gems.id, 1);
            if (_item.id == gems.id)
                return _item.Count;

            var value = Math.Max(1, _item.Data != null ? _item.Data.BasicPrice : 1);
            var gemValue = Math.Max(1, gems.Data != null ? gems.Data.BasicPrice : 1);
            return Math.Max(1, (int)Math.Ceiling((double)_item.Count * value / gemValue));
        }

        private static int GetHardPrice(List<Item> _items)
        {
            var price = 0;
            foreach (var item in _items)
                price += GetHardPrice(item);
            return price;
        }

        private static List<Item> GetShortage(List<Item> _cost)
        {
            var shortage = new List<Item>();
            foreach (var item in _cost)
            {
                var missing = item.Count - Player.Current.Items.ItemCount(item.id);
                if (missing > 0)
                    shortage.Add(new Item(item.id, missing));
            }
            return shortage;
        }

        /// <summary>
        /// Gems are not sold for gems; the rest is sold when the player has the gems for all.
        /// </summary>
        private static bool CanBuyWithGems(List<Item> _shortage)
        {
            var items = Player.Current.Items;
            if (_shortage.Exists(x => x.id == items.Gems.id))
                return false;
            return items.Gems.Count >= GetHardPrice(_shortage);
        }

        private static void OpenBank(List<Item> _shortage, string _reason)
        {
            if (UIBank.instance == null)
                return;

            var coinsId = Player.Current.Items.Coins.id;
            if (_shortage.Count > 0 && _shortage.TrueForAll(x => x.id == coinsId))
                UIBank.ShowCoin(_reason ?? "Payment");
            else
                UIBank.ShowGem(_reason ?? "Payment");
        }

        private static void Call(EventHandler _handler)
        {
            if (_handler != null)
                _handler();
        }
    }
}
