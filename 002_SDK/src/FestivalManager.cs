using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;

/// <summary>
/// The festival fair of the current player. Sell boxes: goods loaded from storage are sold after
/// SellTime and the box then holds the coins until they are taken. Offers: items the fair sells
/// once each for coins. Saved under "fest".
/// </summary>
public class FestivalManager : MonoBehaviour
{
    [Serializable]
    public class ItemFlagged : Item
    {
        public bool IsBought;
    }

    private class Box
    {
        public Item Goods;
        public long SoldAt;
    }

    public static FestivalManager Instance;

    public int BoxCount = 6;
    /// <summary>Seconds until loaded goods are sold.</summary>
    public long SellTime = 3600;
    /// <summary>Coins per coin of an item's BasicPrice when selling and when buying.</summary>
    public float SellFactor = 1f;
    public float BuyFactor = 1f;
    public List<ItemFlagged> Offers = new List<ItemFlagged>();

    private Box[] boxes = new Box[0];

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

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>The goods in a box: null when empty, the coins once sold.</summary>
    public Item GetBox(int _slot)
    {
        return _slot >= 0 && _slot < boxes.Length && boxes[_slot] != null ? boxes[_slot].Goods : null;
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
        var data = _item.Data;
        var basic = data != null ? data.BasicPrice : 0;
        return new Item(Player.Current.Items.Coins.id, Mathf.Max(1, Mathf.RoundToInt(basic * _item.Count * _factor)));
    }

    /// <summary>Moves _item from storage into an empty box; its sale starts.</summary>
    public bool LoadBox(int _slot, Item _item)
    {
        if (_item == null || _item.Count <= 0 || _slot < 0 || _slot >= boxes.Length || boxes[_slot] != null)
            return false;
        if (!Player.Current.Items.RemoveItems(new[] { _item }, null, "Festival"))
            return false;

        boxes[_slot] = new Box { Goods = new Item(_item.id, _item.Count), SoldAt = Clocks.time + SellTime };
        return true;
    }

    /// <summary>Takes unsold goods out of a box back to storage.</summary>
    public bool UnloadBox(int _slot)
    {
        var goods = GetBox(_slot);
        if (goods == null || IsCoins(goods))
            return false;
        if (!Player.Current.Items.AddItem(goods, null, ProcessMethod.Reject, DisplayType.Normal))
            return false;

        boxes[_slot] = null;
        return true;
    }

    /// <summary>Gives the coins of a sold box and empties it.</summary>
    public bool GetReward(Item _coins)
    {
        var slot = Array.FindIndex(boxes, b => b != null && b.Goods == _coins);
        if (slot < 0 || !IsCoins(_coins))
            return false;

        Player.Current.Items.AddItem(_coins, null, ProcessMethod.NoCheck, DisplayType.Drop);
        boxes[slot] = null;
        return true;
    }

    /// <summary>
    /// Buys an offer with coins. When coins are short it fails, or with _offerPayment the payment
    /// dialog is offered and the offer is bought when that payment succeeds.
    /// </summary>
    public bool Buy(ItemFlagged _item, bool _offerPayment)
    {
        if (_item == null || _item.IsBought || !Offers.Contains(_item))
            return false;

        var price = GetBuyPrice(_item);
        if (Player.Current.Items.RemoveItems(new[] { price }, null, "Festival"))
        {
            Receive(_item);
            return true;
        }
        if (_offerPayment)
            Payment.Pay(price, () => Receive(_item), null, null, "Festival");
        return false;
    }

    private void Receive(ItemFlagged _item)
    {
        _item.IsBought = true;
        Player.Current.Items.AddItem(new Item(_item.id, _item.Count), null, ProcessMethod.NoCheck, DisplayType.Drop);
    }

    private static bool IsCoins(Item _item)
    {
        return _item.id == Player.Current.Items.Coins.id;
    }

    /// <summary>Goods whose time is up become their price in coins.</summary>
    private void Update()
    {
        if (Player.Current == null)
            return;

        var now = Clocks.time;
        foreach (var box in boxes)
        {
            if (box != null && !IsCoins(box.Goods) && now >= box.SoldAt)
                box.Goods = GetSellPrice(box.Goods);
        }
    }

    private static JsonObject Serialize(Player _player)
    {
        if (Instance == null || !_player.IsCurrent())
            return null;

        var boxes = new JsonArray();
        foreach (var box in Instance.boxes)
        {
            boxes.Add(box == null ? new JsonObject() : new JsonObject { { "i", box.Goods.Serialize() }, { "t", box.SoldAt } });
        }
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

        Instance.boxes = new Box[Instance.BoxCount];
        foreach (var offer in Instance.Offers)
            offer.IsBought = false;
        if (_data == null)
            return;

        var boxes = _data.Get("b", (JsonArray)null);
        for (var i = 0; boxes != null && i < boxes.Count && i < Instance.boxes.Length; i++)
        {
            var box = boxes[i] as JsonObject;
            var goods = box != null ? box.Get("i", (JsonObject)null) : null;
            if (goods != null)
                Instance.boxes[i] = new Box { Goods = new Item(goods), SoldAt = box.Get("t", 0L) };
        }
        var bought = _data.Get("o", (JsonArray)null);
        if (bought != null)
        {
            foreach (var index in bought)
            {
                var offer = Instance.Offers.Get(index.Cast(0));
                if (offer != null)
                    offer.IsBought = true;
            }
        }
    }
}
