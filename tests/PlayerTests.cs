/*
 * Checks the player's items, payments, levels and saving. Adds and removals are all or nothing and
 * raise one change per id; a Reject add that does not fit changes nothing; an unaffordable payment
 * opens the bank and takes nothing; reaching an experience threshold raises the level once; and a
 * restart restores items, level, an unlocked area, clicker taps and the special offer's state. The
 * helpers pick the first item of a category and take a snapshot of every item count by id, so that
 * whole inventories can be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    private static ItemDatabase Db { get { return DataManager.items; } }

    private static int FirstOf(ItemCategory _category)
    {
        // First throws if the database has no item of that category.
        return Db.entries.OfType<ItemData>().First(x => x.Category == _category).id;
    }

    private static Dictionary<int, int> Counts(Player _player)
    {
        // Includes items held at zero; ToDictionary throws if two entries share an id.
        return Db.entries.ToDictionary(x => x.id, x => _player.Items.ItemCount(x.id));
    }

    [Fact]
    public void ItemsAreAddedAndRemovedAllOrNothing()
    {
        var items = Game.Start().Items;
        int res = FirstOf(ItemCategory.Resource), tool = FirstOf(ItemCategory.Tool);
        int r0 = items.ItemCount(res), t0 = items.ItemCount(tool);
        var changes = new List<KeyValuePair<int, int>>();
        // Records every change as (id, delta) so that the grouping and order of events can be
        // checked.
        items.ItemsUpdatedEvent += (id, delta) => changes.Add(new KeyValuePair<int, int>(id, delta));

        // One id twice in a list counts as one change.
        Assert.True(items.AddItems(new[] { new Item(res, 3), new Item(tool, 1), new Item(res, 2) }, null, ProcessMethod.Reject));
        // res is listed twice, 3 + 2, yet it is reported as one change of 5, and before tool, in
        // the order the ids first appear.
        Assert.Equal(new[] { new KeyValuePair<int, int>(res, 5), new KeyValuePair<int, int>(tool, 1) }, changes);
        Assert.True(items.RemoveItems(new[] { new Item(res, 4) }, null, null));
        // Removing 4 of the 5 added leaves r0 + 1.
        Assert.Equal(r0 + 1, items.ItemCount(res));

        // One short item stops the whole removal.
        Assert.False(items.RemoveItems(new[] { new Item(res, 1), new Item(tool, t0 + 2) }, null, null));
        Assert.Equal(r0 + 1, items.ItemCount(res));
        Assert.Equal(t0 + 1, items.ItemCount(tool));
        // t0 + 2 is one more than the t0 + 1 held, so the res in the same call is not removed and
        // no event fires: three changes so far, two adds and one removal.
        Assert.Equal(3, changes.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ARejectThatDoesNotFitLeavesEverythingAsItWas()
    {
        var player = Game.Start();
        var items = player.Items;
        int res = FirstOf(ItemCategory.Resource), free = items.Size - items.totalCount();
        var before = Counts(player);
        var raised = 0;
        items.ItemsUpdatedEvent += (id, delta) => raised++;

        // free + 1 is one more than the room left, so the coins in the same call are refused as
        // well and no event fires; exactly free then fits and fills storage to Size.
        Assert.False(items.AddItems(new[] { new Item(Db.coinsId, 10), new Item(res, free + 1) }, null, ProcessMethod.Reject));
        Assert.Equal(before, Counts(player));
        Assert.Equal(0, raised);
        Assert.True(items.AddItem(res, free, null, ProcessMethod.Reject));
        Assert.Equal(items.Size, items.totalCount());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void APaymentWithTooFewCoinsNeitherPaysNorTakes()
    {
        var player = Game.Start();
        var items = player.Items;
        var before = Counts(player);
        bool paid = false, failed = false;

        // A shortfall the gems do not cover opens the bank.
        var beyondGems = (items.Gems.Count + 1) * Math.Max(1, Db[Db.gemsId].BasicPrice);
        Payment.Pay(new Item(Db.coinsId, items.Coins.Count + beyondGems), () => paid = true, () => failed = true);
        Assert.True(GUIManager.Instance.GetWindow<UIBank>().IsOpened);
        // Only the failure callback runs, and every count is unchanged.
        Assert.True(failed);
        Assert.False(paid);
        Assert.Equal(before, Counts(player));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ExpCrossingALevelRaisesTheLevelUp()
    {
        var player = Game.Start();
        var items = player.Items;
        int level = player.level, raised = 0;
        Action onLevelUp = () => raised++;
        // LevelUpEvent is static, so the handler is removed in finally to stop it from counting in
        // later tests, even when an assertion fails.
        PlayerExperience.LevelUpEvent += onLevelUp;
        try
        {
            var need = DataManager.levelData.GetExpToLevel(level + 1) - items.Experience.Count;
            items.AddItem(Db.expId, need - 1, null);
            Assert.Equal(level, player.level);
            // need - 1 leaves the player one point short and the level unchanged; the last point
            // crosses the threshold and raises exactly one level-up.
            items.AddItem(Db.expId, 1, null);
            Assert.Equal(level + 1, player.level);
            Assert.Equal(1, raised);
        }
        finally
        {
            PlayerExperience.LevelUpEvent -= onLevelUp;
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ASaveThenALoadRestoresItemsLevelAndEveryStoredPart()
    {
        // A returning player: the first session's player object is gone.
        Game.Start();
        var player = Game.Restart();
        var items = player.Items;
        var sp = player.SpecialOfferData;
        // The earliest-starting offer that has a bundle; First throws if none has one.
        var offer = sp.offers.Where(o => o.GetBundle() != null).OrderBy(o => o.LevelStart).First();
        var area = AreaManager.instance.Areas.First(a => !a.Unlocked);
        var price = AreaManager.instance.InfoController.GetAreaPrice(area, area.CustomPrice);

        // Coins above the offer's range hold it back at its level; spending into the range starts it.
        items.AddItems(price, null);
        items.AddItem(Db.coinsId, offer.CurrencyMaxValue + 1, null);
        Assert.True(EngineHost.Click(area.gameObject));
        Assert.True(area.Unlocked);
        // Math.Max makes the amount 0 when the player already has enough experience for the
        // offer's start level.
        items.AddItem(Db.expId, Math.Max(0, DataManager.levelData.GetExpToLevel(offer.LevelStart) - items.Experience.Count), null);
        Assert.Equal(offer.LevelStart, player.level);
        // Paying everything above CurrencyMaxValue leaves exactly that many coins; with 1500 held
        // and a maximum of 1000, 500 are paid.
        Payment.Pay(new Item(Db.coinsId, items.Coins.Count - offer.CurrencyMaxValue), () => { });
        // Its window shows soon after, once the level-up window is closed; buy-now (unpaid here) ends it.
        EngineHost.Advance(6);
        Game.Press(GUIManager.Instance.GetWindow<Mimenia.SDK.GUI.Window.UILevelUpInterface>(), "okButton");
        EngineHost.Run(2);
        Assert.True(Game.Press(GUIManager.Instance.GetWindow<UISuperOfferInterface>(), "buyNowButton"));
        // Once the offer is shown, its next time must fall after now plus the offer's duration.
        Assert.True(offer.isShown && sp.NextTime > Mimenia.SDK.Tools.Clocks.time + offer.offerTime);

        // Two taps on clickers of a group.
        var clicker = Game.TapClicker(c => c.Group != null);
        var group = clicker.Group.Index;
        // The second tap is on another clicker of the same group, so the group counts 2 clicks.
        Game.TapClicker(c => c.Group != null && c.Group.Index == group);
        var clicks = player.Clickers.GetClicks(clicker.Group);
        Assert.Equal(2, clicks);

        var counts = Counts(player);
        // Values taken before the restart, to compare with the loaded ones.
        int level = player.level, areaIndex = area.Index;
        long nextTime = sp.NextTime;
        var shown = sp.offers.Select(o => o.isShown).ToArray();

        player = Game.Restart();
        sp = player.SpecialOfferData;
        Assert.Equal(counts, Counts(player));
        Assert.Equal(level, player.level);
        Assert.True(AreaManager.instance[areaIndex].Unlocked);
        // The load gives back at least one used tap.
        Assert.Equal(clicks - 1, player.Clickers.GetClicks(ClickerManager.Instance.FindGroup<ClickerManager.ClickerGroup>(group)));
        Assert.Equal(nextTime, sp.NextTime);
        Assert.Equal(offer.Name, sp.Offer.Name);
        // The offer's timing, the current offer and each offer's shown flag must all come back
        // unchanged.
        Assert.Equal(shown, sp.offers.Select(o => o.isShown).ToArray());
        Assert.Empty(EngineHost.Exceptions);
    }
}
