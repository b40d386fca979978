/*
 * Drives the game's screens end to end through the Game and EngineHost helpers. Each test starts
 * or restarts a player, presses named buttons or clicks and drags game objects, advances simulated
 * time, and then checks labels, item counts and window state. Game.Restart begins a new session,
 * and the tests use it to show that settings, offers, the city name and prompts carry over. The
 * private helpers find items by name, entity views, the shared window backdrop and the bank's
 * bundle rows. Every test ends by asserting that EngineHost recorded no exceptions during the run.
 */
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.BannerRouter;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Window;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Items.Incoming;
using Mimenia.SDK.Networking;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Shortcut to the global item database; every access reads DataManager.items again.
    /// </summary>
    private static ItemDatabase Db { get { return DataManager.items; } }

    private static ItemData Item(string _name)
    {
        // Matches the exact name with string equality, and First throws if no item has it, so a
        // misspelt name fails the test at once.
        return Db.entries.OfType<ItemData>().First(i => i.name == _name);
    }

    private static GameObject Backdrop()
    {
        // Passing true includes inactive children, so the backdrop is found even while it is
        // hidden; tests click it to act as a tap beside a window.
        return GUIManager.Instance.GetComponentInChildren<WindowBackground>(true).gameObject;
    }

    private static GameObject ViewOf(Player _player, string _entity)
    {
        // Takes the first entity whose data has that name and throws if the city has none.
        return _player.Entities.GetEntities().First(e => e.EntityData.name == _entity).ViewGameObject;
    }

    // The bundles the bank shows, in order.
    private static BankItem[] Bundles()
    {
        // One time step lets the bank build its rows before they are read; rows come back in
        // hierarchy order and inactive ones are left out, which the page comparison relies on.
        EngineHost.Advance(1);
        return Game.Window<UIBank>().GetComponentsInChildren<BankItem>();
    }

    [Fact]
    public void TheHudShowsTheCoinsOfTheDailyBonus()
    {
        // From level 5 the daily bonus comes at the next start.
        Game.Start().Items.AddItem(Db.expId, DataManager.levelData.GetExpToLevel(5), null);
        // Items are taken from the restarted player, because the bonus is granted in the new
        // session.
        var items = Game.Restart().Items;
        var hud = UIMainInterface.MainInterface;
        // Three time steps after the start give the daily bonus window time to open.
        EngineHost.Advance(3);
        var bonus = Game.Window<UIDailyBonus>();
        var reward = bonus.Reward;
        // The coin count is recorded before collecting, so the label can be checked as the old
        // count plus the reward.
        int coins = items.Coins.Count;

        Assert.Equal(Db.coinsId, reward.id);
        Assert.True(Game.Press(bonus, "collectButton"));
        // The HUD shows the whole count as plain text; for example, 120 coins plus a reward of 30
        // must read "150".
        Assert.Equal((coins + reward.Count).ToString(), Game.Label(hud, "coinsCountText"));
        Assert.Equal(items.Gems.Count.ToString(), Game.Label(hud, "crystalCountText"));
        Assert.Equal("shop", hud.goHomeButton.ShopImage.sprite.name);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheBankListsTheBundlesOfEachPage()
    {
        Game.Start();
        Assert.True(Game.Press(UIMainInterface.MainInterface, "addCoinButton"));
        // Sequence equality means the coin page shows exactly the bundles listed for "coins", with
        // the same tags, in the same order and with no extras.
        Assert.Equal(BankBundles.list.Where(b => b.page == "coins").Select(b => b.tag), Bundles().Select(b => b.Good.tag));

        // Switching tabs rebuilds the rows, and Bundles advances a step again before reading them.
        Assert.True(Game.Press(Game.Window<UIBank>(), "gemTabButton"));
        Assert.Equal(BankBundles.list.Where(b => b.page == "gems").Select(b => b.tag), Bundles().Select(b => b.Good.tag));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void APlayerInRangeAtTheLevelUpGetsTheOfferAlsoAfterARestart()
    {
        var player = Game.Start();
        // Takes the offer with the lowest start level among those that have a bundle; First throws
        // if there is none.
        var offer = player.SpecialOfferData.offers.Where(o => o.GetBundle() != null).OrderBy(o => o.LevelStart).First();
        // Precondition for the rest of the test: a fresh player's coins lie within the chosen
        // offer's currency range.
        Assert.InRange(player.Items.Coins.Count, offer.CurrencyMinValue, offer.CurrencyMaxValue);

        // Adding exactly the experience to reach the offer's start level brings up the level-up
        // window.
        player.Items.AddItem(Db.expId, DataManager.levelData.GetExpToLevel(offer.LevelStart), null);
        Assert.True(Game.Press(Game.Window<UILevelUpInterface>(), "okButton"));
        // Six time steps after the level-up let the offer window appear.
        EngineHost.Advance(6);
        Assert.True(Game.Press(Game.Window<UISuperOfferInterface>(), "closeButton"));

        // After a restart the HUD button counts down and opens it, where the bar counts down too;
        // buying (unpaid here) ends it.
        player = Game.Restart();
        var button = UIMainInterface.MainInterface.SpecialOfferButton.gameObject;
        EngineHost.Advance(2);
        // The HUD shows the remaining time as minutes and seconds, and the offer window shows
        // minutes with an "m"; both begin with 59 shortly after the restart.
        Assert.StartsWith("59:", Game.Label(UIMainInterface.MainInterface, "specialOfferTime"));
        Assert.True(EngineHost.Click(button));
        Assert.StartsWith("59m", Game.Label(Game.Window<UISuperOfferInterface>(), "countText"));
        int coins = player.Items.Coins.Count;
        Assert.True(Game.Press(Game.Window<UISuperOfferInterface>(), "buyNowButton"));
        // With no payment approved the coins stay the same, yet the purchase still ends the offer
        // and hides its HUD button.
        Assert.Equal(coins, player.Items.Coins.Count);
        Assert.False(button.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SettingsSwitchTheLanguageSoundAndMusicForGood()
    {
        Game.Start();
        Assert.True(Game.Press(UIMainInterface.MainInterface, "settingsButton"));
        var settings = Game.Window<UISettingsInterface>();
        // The es button selects Spanish, which is checked through the bank title after the
        // restart.
        Assert.True(Game.Press(settings, "esButton"));
        // The sound and music presses turn both off, as the audio checks after the restart
        // confirm.
        Assert.True(Game.Press(settings, "soundButton"));
        Assert.True(Game.Press(settings, "musicButton"));
        Assert.True(Game.Press(settings, "closeButton"));

        // The restart shows that the language, sound and music choices were saved.
        var player = Game.Restart();
        Assert.True(Game.Press(UIMainInterface.MainInterface, "addCoinButton"));
        Assert.Equal("Comprar monedas", Game.Label(Game.Window<UIBank>(), "titleText"));
        Assert.True(Game.Press(Game.Window<UIBank>(), "closeButton"));

        // Paying a port box plays no sound now; no music plays either.
        EngineHost.Advance(10);
        // Takes the port's first box and adds exactly the item and count it asks for, so the click
        // pays it in full.
        var box = ViewOf(player, "port").GetComponentsInChildren<BoatBoxes>().First();
        player.Items.AddItem(box.TargetRequest.Item.id, box.TargetRequest.Item.Count, null);
        Assert.True(EngineHost.Click(box.gameObject));
        Assert.True(box.TargetRequest.IsComplete);
        Assert.False(AudioController.IsPlaying("box"));
        Assert.False(AudioController.IsMusicEnabled());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ADialogRunsThePressedButtonOrItsCloseActions()
    {
        Game.Start();
        // Counters that record which button callbacks ran.
        int yes = 0, no = 0;
        // The trailing true on the red "No" button marks it as the close action, which the later
        // backdrop tap runs.
        var buttons = new[] { new UIDialog.ButtonInfo("Yes", () => yes++), new UIDialog.ButtonInfo("No", () => no++, UIDialog.ButtonType.Red, true) };
        UIDialog.Show("Title", "Text", buttons);
        var dialog = Game.Window<UIDialog>();
        var shown = dialog.GetComponentsInChildren<UIDialogButton>();
        Assert.Equal(new[] { "Yes", "No" }, shown.Select(b => b.Text.text));

        Assert.True(EngineHost.Click(shown[0].Button.gameObject));
        // Pressing a button closes the dialog and runs only that button's callback.
        Assert.False(dialog.IsOpened);
        Assert.Equal((1, 0), (yes, no));

        // Closed by a tap beside it: the close action runs.
        UIDialog.Show("Title", "Text", buttons);
        // The earlier dialog reference is checked again here, so the shown dialog is the same
        // window object.
        Assert.True(EngineHost.Click(Backdrop()));
        Assert.False(dialog.IsOpened);
        Assert.Equal((1, 1), (yes, no));

        // Two queued while the bank is open show in turn once it closes, each with its own text and button.
        int[] pressed = { 0, 0 };
        // Opening the bank first makes the two queued dialogs wait until it closes.
        Assert.True(Game.Press(UIMainInterface.MainInterface, "addCoinButton"));
        UIDialog.ShowQueued("First", "Text", new UIDialog.ButtonInfo("OK", () => pressed[0]++));
        UIDialog.ShowQueued("Second", "Text", new UIDialog.ButtonInfo("OK", () => pressed[1]++));
        Assert.True(Game.Press(Game.Window<UIBank>(), "closeButton"));
        foreach (var title in new[] { "First", "Second" })
        {
            // One frame after each close lets the next queued dialog show.
            EngineHost.Frame();
            Assert.Equal(title, Game.Window<UIDialog>().TitleText.text);
            // Each queued dialog has a single OK button, so the first one found is pressed.
            Assert.True(EngineHost.Click(Game.Window<UIDialog>().GetComponentInChildren<UIDialogButton>().Button.gameObject));
        }
        // A last frame confirms that nothing else was queued.
        EngineHost.Frame();
        Assert.False(Game.Window<UIDialog>().IsOpened);
        // Each OK callback ran exactly once.
        Assert.Equal(new[] { 1, 1 }, pressed);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StorageSellsPartOfAStockForCoins()
    {
        var player = Game.Start();
        var wood = Item("wood");
        // Ten wood give a known stock for the sale.
        player.Items.AddItem(wood.id, 10, null);
        int coins = player.Items.Coins.Count;

        Assert.True(EngineHost.Click(ViewOf(player, "Storage")));
        EngineHost.Advance(1);
        // The row is matched by item id after a step lets the storage rows build.
        var row = Game.Window<UINewStorage>().GetComponentsInChildren<StorageItem>().First(r => r.ItemId == wood.id);
        Assert.True(EngineHost.Click(row.gameObject));
        var sale = Game.Window<UISaleItem>();
        // After one press of up, the sale offers 6 of the 10 in stock.
        Assert.True(Game.Press(sale, "upButton"));
        Assert.Equal("6/10", Game.Label(sale, "itemForLoadText"));
        Assert.True(Game.Press(sale, "saleButton"));

        Assert.Equal(4, player.Items.ItemCount(wood.id));
        // Payment is BasicPrice per unit; for example, a price of 3 adds 18 coins for 6 wood.
        Assert.Equal(coins + 6 * wood.BasicPrice, player.Items.Coins.Count);
        // Storage stays open behind the finished sale.
        Assert.True(Game.Window<UINewStorage>().IsOpened);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Drags the house tile out of the shop (opened from the HUD) and confirms the site.
    private static void BuyHouse()
    {
        Assert.True(Game.Press(UIMainInterface.MainInterface, "shopButton"));
        EngineHost.Advance(1);
        var tile = Game.Window<ShopWindow>().GetComponentsInChildren<ShopItem>().First(t => t.entity.name == "house");
        // Drops the tile at 90% of the screen width and at the tile's own height, outside the
        // shop; the null target means no object is dropped onto.
        Assert.True(EngineHost.Drag(tile.gameObject, null, new Vector2(Screen.width * 0.9f, EngineHost.ScreenPoint(tile.gameObject).y)));
        // Dragging a tile out closes the shop.
        Assert.False(Game.Window<ShopWindow>().IsOpened);
        // The confirmation is reached through its static instance rather than Game.Window.
        Assert.True(Game.Press(UIConfirmBuyEntity.instance, "confirmButton"));
    }

    [Fact]
    public void AHouseDraggedOutOfTheShopIsBuiltAndTheShopReopens()
    {
        var player = Game.Start();
        var house = EntityDatabase.instance.entries.OfType<EntityData>().First(e => e.name == "house");
        // Coins and house count are taken before the purchase.
        int coins = player.Items.Coins.Count, houses = player.Entities.GetEntities(house).Count;

        BuyHouse();
        // The price is charged when the site is confirmed, before the house is finished.
        Assert.Equal(coins - house.Price().Count, player.Items.Coins.Count);
        // Fifteen time steps let construction finish.
        EngineHost.Advance(15);
        Assert.Equal(houses + 1, player.Entities.GetEntities(house).Count);
        Assert.True(Game.Window<ShopWindow>().IsOpened);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AShortPaymentOffersTheShortfallForGems()
    {
        var player = Game.Start();
        var items = player.Items;
        // Removes all but 50 coins, so the house's price of 100 can't be paid; the slot then reads
        // "50/100".
        items.RemoveItem(new Item(Db.coinsId, items.Coins.Count - 50), null, null);
        int gems = items.Gems.Count;

        BuyHouse();
        var need = Game.Window<UINeedBuyItem>();
        var slot = need.GetComponentsInChildren<BuyItemPrefab>().Single();
        Assert.Equal("50/100", Game.Label(slot, "countText"));
        // Pressing the item image opens its hint window.
        Assert.True(Game.Press(slot, "ImageButton"));
        Assert.Equal("Coins", Game.Label(Game.Window<UIItemHInt>(), "titleText"));

        Assert.True(Game.Press(slot, "buyItemButton"));
        // The 50-coin shortfall costs gems at Payment.GetHardPrice.
        Assert.Equal(gems - Payment.GetHardPrice(new Item(Db.coinsId, 50)), items.Gems.Count);
        Assert.True(Game.Press(need, "okButton"));
        // After OK the house takes all 100 coins, the 50 held plus the 50 bought, leaving 0.
        Assert.Equal(0, items.Coins.Count);
        // The purchase ends with the confirmation panel hidden.
        Assert.False(UIConfirmBuyEntity.instance.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ARecipeTileShowsItsHintAndDroppedOnTheTreeIsUsed()
    {
        var player = Game.Start();
        var garland = Item("garland").id;
        player.Items.AddItem(garland, 1, null);
        var tree = ViewOf(player, "tree");

        Assert.True(EngineHost.Click(tree));
        // The recipe tile is matched by the id of the item it makes.
        var tile = Game.Window<UIChristmasTree>().GetComponentsInChildren<ReceipeItem>().First(t => t.receipeCraftData.Item.id == garland);
        Assert.True(EngineHost.Click(tile.gameObject));
        Assert.Equal("Garland", Game.Label(Game.Window<UIReceipeHint>(), "titleText"));
        Assert.Equal("Hang it on the tree", Game.Label(Game.Window<UIReceipeHint>(), "descriptionText"));

        // Dropping the tile on the tree uses up the one garland.
        Assert.True(EngineHost.Drag(tile.gameObject, tree));
        Assert.Equal(0, player.Items.ItemCount(garland));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ALoadingSlotBuysItsShortfallThenLoads()
    {
        var items = Game.Start().Items;
        var wood = Item("wood").id;
        // A quest task for 3 wood, none of which the player has, so the slot reads "0/3".
        var quest = new OtherQuest(new[] { new Item(wood, 3) });
        int gems = items.Gems.Count, refreshed = 0;
        // A slot of the train window (which nothing opens here).
        var slot = GUIPrefab.Create(typeof(LoadItemPrefab), GUIManager.Instance.transform, "slot").GetComponent<LoadItemPrefab>();
        slot.gameObject.SetActive(true);
        // The callback counts how often the slot asks for a refresh.
        slot.Init(quest.Tasks[0], () => refreshed++);
        Assert.Equal("0/3", Game.Label(slot, "countText"));

        Assert.True(Game.Press(slot, "buyItemButton"));
        // Buys the whole shortfall of 3 wood for gems.
        Assert.Equal(gems - Payment.GetHardPrice(new Item(wood, 3)), items.Gems.Count);
        // Once bought, the task is ready to load.
        Assert.Equal(OtherQuestState.ready, quest.Tasks[0].State);
        // A second Init makes the slot show the task's ready state before loading.
        slot.Init(quest.Tasks[0], () => refreshed++);
        Assert.True(Game.Press(slot, "loadItemButton"));
        Assert.Equal(0, items.ItemCount(wood));
        Assert.True(quest.IsComplete);
        // Two refreshes were counted in total across both Init callbacks.
        Assert.Equal(2, refreshed);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FestivalBoxesSellGoodsForCoinsAndBuyOffers()
    {
        var items = Game.Start().Items;
        var wood = Item("wood").id;
        items.AddItem(wood, 4, null);
        // Boxes of the festival window (which nothing opens here).
        var box = GUIPrefab.Create(typeof(FestivalBoxItem), GUIManager.Instance.transform, "box").GetComponent<FestivalBoxItem>();
        var sellBox = GUIPrefab.Create(typeof(FestivalSellBoxItem), GUIManager.Instance.transform, "offer").GetComponent<FestivalSellBoxItem>();
        box.gameObject.SetActive(true);
        sellBox.gameObject.SetActive(true);
        // The empty state makes a click on the box open storage.
        box.ShowEmpty();

        // An empty box opens storage; the goods picked there are loaded into it.
        Assert.True(EngineHost.Click(box.gameObject));
        EngineHost.Advance(1);
        // Picking the wood row in storage opens the load window for it.
        Assert.True(EngineHost.Click(Game.Window<UINewStorage>().GetComponentsInChildren<StorageItem>().First(r => r.ItemId == wood).gameObject));
        Assert.True(Game.Press(Game.Window<UILoadGoods>(), "loadButton"));
        // All 4 wood go into the box.
        Assert.Equal(0, items.ItemCount(wood));

        // Sold once its time is up: the coin box pays out.
        EngineHost.Advance(FestivalManager.Instance.SellTime + 1, 10f);
        // The first box's earnings are shown as coins, and clicking the box collects them.
        var earned = FestivalManager.Instance.GetBox(0);
        box.ShowCoin(earned);
        int coins = items.Coins.Count;
        Assert.True(EngineHost.Click(box.gameObject));
        Assert.Equal(coins + earned.Count, items.Coins.Count);

        // The first festival offer is shown in the sell box, and a click buys it.
        var offer = FestivalManager.Instance.Offers[0];
        sellBox.ShowItem(offer);
        coins = items.Coins.Count;
        Assert.True(EngineHost.Click(sellBox.gameObject));
        Assert.Equal(coins - FestivalManager.Instance.GetBuyPrice(offer).Count, items.Coins.Count);
        // The player's count of the offered item equals the offer's count after the purchase.
        Assert.Equal(offer.Count, items.ItemCount(offer.id));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheCityIsRenamedAndTheGoatsWindowKeepsATransparentBackdrop()
    {
        Game.Start();
        Assert.True(Game.Press(UIMainInterface.MainInterface, "renameCityButton"));
        var rename = Game.Window<BillboardInterface>();
        // The text is set directly on the input field, with no typing.
        rename.GetComponentInChildren<InputField>().text = "Snowfield";
        Assert.True(Game.Press(rename, "okButton"));
        Assert.Equal("Snowfield", Game.Label(UIMainInterface.MainInterface, "cityNameText"));

        var player = Game.Restart();
        // The city name survives the restart.
        Assert.Equal("Snowfield", Game.Label(UIMainInterface.MainInterface, "cityNameText"));
        Assert.True(EngineHost.Click(ViewOf(player, "goat")));
        EngineHost.Advance(1);
        var backdrop = Backdrop().GetComponent<Image>();
        Assert.True(backdrop.enabled);
        // The backdrop stays enabled but fully transparent: the image alpha times the renderer
        // alpha is 0.
        Assert.Equal(0f, backdrop.color.a * backdrop.canvasRenderer.GetAlpha());

        // The training clips (nothing opens them here) play their animation.
        var training = Game.Window<UITraningAnimation>();
        // The animation plays on the window's single animator, and its title is set.
        training.PlayAnim(TraningAnimationEnum.DragItem);
        Assert.Equal("DragItem", training.Animators_list.Single().Animation.currentState);
        Assert.Equal("Drag the item onto the building", training.TitleText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheRatingPromptVotesOnlyByItsVoteButton()
    {
        // A level 6 player, back the next session: the prompt follows the daily bonus.
        Game.Start().Items.AddItem(Db.expId, DataManager.levelData.GetExpToLevel(6), null);
        // The restart starts the next session, in which the daily bonus comes first.
        Game.Restart();
        EngineHost.Advance(3);
        Assert.True(Game.Press(Game.Window<UIDailyBonus>(), "collectButton"));
        EngineHost.Advance(6);
        var vote = Game.Window<UIVoteInterface>();
        Assert.True(vote.IsOpened);
        // Dismissing the prompt with a backdrop tap closes it without opening any URL.
        Assert.True(EngineHost.Click(Backdrop()));
        Assert.False(vote.IsOpened);
        Assert.Empty(Application.openedURLs);

        // Asked again at the next start, until the vote button is pressed.
        Game.Restart();
        EngineHost.Advance(6);
        // Only the vote button opens a URL, exactly one.
        Assert.True(Game.Press(Game.Window<UIVoteInterface>(), "voteButton"));
        Assert.Single(Application.openedURLs);
        Game.Restart();
        EngineHost.Advance(6);
        // After voting, the prompt is not shown again.
        Assert.False(Game.Window<UIVoteInterface>().IsOpened);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ABannerTapOpensItsLink()
    {
        Game.Start();
        // A banner of the content server (nothing shows one here).
        var banner = new GameObject("banner").AddComponent<BannerButton>();
        // A 2x2 texture is enough for the banner; the parameters give its description and link.
        banner.init(new LoadedFile(new Texture2D(2, 2), new Dictionary<FileParam, string> { { FileParam.DESCR, "Winter sale" }, { FileParam.URL, "https://example.org/sale" } }));
        Assert.Equal("Winter sale", banner.text.text);

        Assert.True(EngineHost.Click(banner.gameObject));
        // The tap opens exactly the banner's URL and nothing else.
        Assert.Equal(new[] { "https://example.org/sale" }, Application.openedURLs);
        Assert.Empty(EngineHost.Exceptions);
    }
}
