/*
 * Runs a fair in which stored goods go into a fixed row of boxes, each box turning into coins once
 * its sale time has passed, and in which offers are sold once each for coins. All state lives on
 * the single Instance: Awake sizes the box array, Update converts boxes that are due, and the save
 * hooks registered at load write and read boxes and bought offers. A box goes from empty to goods
 * (LoadBox), then to coins (Update), then back to empty (GetReward); UnloadBox returns goods that
 * have not yet sold.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

// The festival fair: sell boxes (goods sold after SellTime, coins then taken) and offers bought once; saved as "fest".
public class FestivalManager : MonoBehaviour
{
    [Serializable]
    public class ItemFlagged : Item
    {
        /// <summary>
        /// Saved only as the offer's index in Offers.
        /// </summary>
        public bool IsBought;
    }

    private class Box
    {
        public Item Goods;
        /// <summary>
        /// The Clocks.time at which Update turns the goods into coins.
        /// </summary>
        public long SoldAt;
    }

    public static FestivalManager Instance;

    /// <summary>
    /// Read only in Awake and Deserialize to size the box array.
    /// </summary>
    public int BoxCount = 6;
    /// <summary>
    /// In Clocks.time units, added to the moment of loading.
    /// </summary>
    public long SellTime = 3600;
    // Coins per coin of an item's BasicPrice, selling and buying.
    public float SellFactor = 1f;
    public float BuyFactor = 1f;
    public List<ItemFlagged> Offers = new List<ItemFlagged>();

    private Box[] boxes;

    [RuntimeInitializeOnLoadMethod]
    private static void InitSave()
    {
        PlayerData.SerializationSubscribe<JsonObject>("fest", Serialize, Deserialize);
    }

    private void Awake()
    {
        Instance = this;
        boxes = new Box[BoxCount];
    }

    // The goods in a box: null when empty, the coins once sold.
    public Item GetBox(int _slot)
    {
        return boxes[_slot] != null ? boxes[_slot].Goods : null;
    }

    public Item GetSellPrice(Item _item)
    {
        return Price(_item, SellFactor);
    }

    public Item GetBuyPrice(ItemFlagged _item)
    {
        return Price(_item, BuyFactor);
    }

    private static Item Price(Item _item, float _factor)
    {
        // E.g. BasicPrice 5, Count 3, factor 0.5 gives 7.5, which RoundToInt makes 8; the floor of
        // 1 keeps any price above zero.
        return new Item(Player.Current.Items.Coins.id, Mathf.Max(1, Mathf.RoundToInt(_item.Data.BasicPrice * _item.Count * _factor)));
    }

    // Moves _item from storage into an empty box; its sale starts.
    public bool LoadBox(int _slot, Item _item)
    {
        if (boxes[_slot] != null || _item.Count <= 0 || !Player.Current.Items.RemoveItems(new[] { _item }, null, "Festival"))
            return false;

        // A new Item is stored, so later changes to the caller's _item leave the box alone.
        boxes[_slot] = new Box { Goods = new Item(_item.id, _item.Count), SoldAt = Clocks.time + SellTime };
        return true;
    }

    // Takes unsold goods back to storage.
    public bool UnloadBox(int _slot)
    {
        var goods = GetBox(_slot);
        // Coins are refused here, so a sold box is emptied only by GetReward; if AddItem rejects
        // the goods, the box keeps them.
        if (goods == null || IsCoins(goods) || !Player.Current.Items.AddItem(goods, null, ProcessMethod.Reject, DisplayType.Normal))
            return false;

        boxes[_slot] = null;
        return true;
    }

    // Gives the coins of a sold box and empties it.
    public bool GetReward(Item _coins)
    {
        // Each box's goods is compared with _coins using ==, so pass the value GetBox returned for
        // that slot.
        var slot = Array.FindIndex(boxes, b => b != null && b.Goods == _coins);
        if (slot < 0 || !IsCoins(_coins))
            return false;

        Player.Current.Items.AddItem(_coins, null, ProcessMethod.NoCheck, DisplayType.Drop);
        boxes[slot] = null;
        return true;
    }

    // Buys an offer for coins; when short, fails, or with _offerPayment buys once the payment dialog succeeds.
    public bool Buy(ItemFlagged _item, bool _offerPayment)
    {
        if (_item.IsBought)
            return false;

        var price = GetBuyPrice(_item);
        // Coins are taken first and the item is given only when that succeeds.
        if (Player.Current.Items.RemoveItems(new[] { price }, null, "Festival"))
        {
            Receive(_item);
            return true;
        }
        if (_offerPayment)
            Payment.Pay(price, () => Receive(_item), null, null, "Festival");
        return false;
    }

    private static void Receive(ItemFlagged _item)
    {
        _item.IsBought = true;
        Player.Current.Items.AddItem(_item.id, _item.Count, null, ProcessMethod.NoCheck, DisplayType.Drop);
    }

    private static bool IsCoins(Item _item)
    {
        return _item.id == Player.Current.Items.Coins.id;
    }

    // Goods whose time is up become their price in coins.
    private void Update()
    {
        foreach (var box in boxes)
        {
            // The coins check stops a sold box from being priced again on later frames.
            if (box != null && !IsCoins(box.Goods) && Clocks.time >= box.SoldAt)
                box.Goods = GetSellPrice(box.Goods);
        }
    }

    private static JsonObject Serialize(Player _player)
    {
        // Only the current player's save carries the fair.
        if (Instance == null || !_player.IsCurrent())
            return null;

        var boxes = new JsonArray();
        foreach (var box in Instance.boxes)
            boxes.Add(box == null ? new JsonObject() : new JsonObject { { "i", box.Goods.Serialize() }, { "t", box.SoldAt } });
        var bought = new JsonArray();
        for (var i = 0; i < Instance.Offers.Count; i++)
        {
            if (Instance.Offers[i].IsBought)
                bought.Add(i);
        }
        return new JsonObject { { "b", boxes }, { "o", bought } };
    }

    private static void Deserialize(Player _player, JsonObject _data)
    {
        if (Instance == null || !_player.IsCurrent())
            return;

        // Reset first, so a null save leaves every box empty and every offer unbought.
        Instance.boxes = new Box[Instance.BoxCount];
        foreach (var offer in Instance.Offers)
            offer.IsBought = false;
        if (_data == null)
            return;

        var boxes = _data.Get("b", new JsonArray());
        // Saved boxes past BoxCount are dropped.
        for (var i = 0; i < boxes.Count && i < Instance.BoxCount; i++)
        {
            var box = (JsonObject)boxes[i];
            if (box.ContainsKey("i"))
                Instance.boxes[i] = new Box { Goods = new Item(box.Get("i", (JsonObject)null)), SoldAt = box.Get("t", 0L) };
        }
        foreach (var index in _data.Get("o", new JsonArray()))
            Instance.Offers[index.Cast(0)].IsBought = true;
    }
}
