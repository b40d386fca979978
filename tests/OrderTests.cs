/*
 * Drives the order board, the sleds, Santa, the snowman, the Christmas tree and the quest desk
 * through clicks, button presses and drags on the engine host. The tests check quest states, the
 * rewards paid, the icons shown and what survives Game.Restart. Helpers fetch the orders window,
 * pick the plain board (the sleds are a board too, so they are excluded), sum the coins a quest
 * rewards and grant enough goods. Each test begins with Game.Start; most compare counted or
 * serialized state before and after a restart, and all end by expecting no logged exceptions.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using UnityEngine;
using Xunit;

public class OrderTests
{
    /// <summary>
    /// Looked up from GUIManager on every use rather than held in a field.
    /// </summary>
    private static UIOrdersInterface Orders { get { return GUIManager.Instance.GetWindow<UIOrdersInterface>(); } }

    private static EntityBoard Board(Player _player)
    {
        // EntitySleds derives from EntityBoard, so it is filtered out here; First throws if the
        // player has no other board.
        return _player.Entities.GetEntities<EntityBoard>().First(b => !(b is EntitySleds));
    }

    private static int Coins(QuestInfo _quest)
    {
        // Adds up every coin entry, so coins listed twice count twice, and a quest without coins
        // gives 0.
        return _quest.rewards.Where(r => r.itemID == DataManager.items.coinsId).Sum(r => r.itemCount);
    }

    // Enough wood and milk for any first-level order or Santa's quests.
    private static void GiveGoods(Player _player)
    {
        _player.Items.AddItem(10, 20, null);
        _player.Items.AddItem(11, 20, null);
    }

    [Fact]
    public void AnOrderIsSentDeletedAndSpedUpOnTheBoard()
    {
        var player = Game.Start();
        var board = Board(player);
        GiveGoods(player);
        var first = board.Tasks[0];
        int coins = player.Items.Coins.Count;

        Assert.True(EngineHost.Click(board.ViewGameObject));
        // One second of Advance between the click and the press lets the window open before its
        // buttons are used.
        EngineHost.Advance(1);
        Assert.True(Game.Press(Orders, "sendButton"));
        // Sending completes the order, pays its coins at once and closes the window.
        Assert.Equal(QuestState.Complete, first.state);
        Assert.Equal(coins + Coins(first), player.Items.Coins.Count);
        Assert.False(Orders.IsOpened);

        // A deleted order waits; gems buy a new one at once.
        var next = board.Tasks[0];
        Assert.True(EngineHost.Click(board.ViewGameObject));
        EngineHost.Advance(1);
        Assert.True(Game.Press(Orders, "deleteButton"));
        // Deleting keeps the same quest object in the slot, now Rejected, instead of putting a new
        // one there.
        Assert.Same(next, board.Tasks[0]);
        Assert.Equal(QuestState.Rejected, next.state);
        EngineHost.Advance(1);
        // The price is computed from the order's time before the press, and the gems must fall by
        // exactly that amount; the order then becomes Active again.
        int gems = player.Items.Gems.Count, price = Mimenia.SDK.Tools.GamePricing.SpeedUpPrice(next.time);
        Assert.True(Game.Press(Orders, "speedUpButton"));
        Assert.Equal(gems - price, player.Items.Gems.Count);
        Assert.Equal(QuestState.Active, board.Tasks[0].state);

        // Orders are compared by their serialized text, so the restart must restore everything
        // that Serialize writes, and in the same slot order.
        var orders = board.Tasks.Select(t => t.Serialize().ToString()).ToArray();
        board = Board(Game.Restart());
        Assert.Equal(orders, board.Tasks.Select(t => t.Serialize().ToString()));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheBoardShowsAnIconPerOrderAndTheRejectedOneUntilItsWaitEnds()
    {
        var player = Game.Start();
        // Adds the experience still missing to reach level 8, at which the board is expected to
        // hold four orders, each with the active icon.
        player.Items.AddItem(DataManager.items.expId, DataManager.levelData.GetExpToLevel(8) - player.Items.Experience.Count, null);
        var board = Board(player);
        var view = board.ViewGameObject.GetComponent<EntityBoardView>();
        Assert.Equal(4, board.Tasks.Length);
        Assert.Equal(4, view.Icons.Count(i => i.sprite == view.IconActive));

        Assert.True(EngineHost.Click(board.ViewGameObject));
        EngineHost.Advance(1);
        Assert.True(Game.Press(Orders, "deleteButton"));
        // The slot is found by its state, because the deleted order need not be the first.
        var slot = board.Tasks.ToList().FindIndex(t => t.state == QuestState.Rejected);
        Assert.Same(view.IconRejected, view.Icons[slot].sprite);

        // The wait is a minute per level.
        EngineHost.Advance(8 * 60 - 5, 1f);
        Assert.Same(view.IconRejected, view.Icons[slot].sprite);
        EngineHost.Advance(7, 1f);
        Assert.Equal(QuestState.Active, board.Tasks[slot].state);
        Assert.Same(view.IconActive, view.Icons[slot].sprite);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheSledsCarryAnOrderAwayAndSantaComesWhenItsRewardsAreTaken()
    {
        var player = Game.Start();
        var sleds = player.Entities.GetEntity<EntitySleds>();
        var santa = player.Entities.GetEntity<EntitySanta>();
        var sled = sleds.ViewGameObject.GetComponentInChildren<Sleds>();
        var home = sled.transform.position;
        // The sled's home is where it stands at the start, and that must equal the entity's stored
        // view position.
        Assert.Equal(sleds.ViewObjectPosition, home);
        GiveGoods(player);

        Assert.True(EngineHost.Click(sled.gameObject));
        EngineHost.Advance(1);
        var order = sleds.Tasks[0];
        int coins = player.Items.Coins.Count;
        Assert.True(Game.Press(Orders, "sendButton"));
        Assert.Equal(QuestState.Complete, order.state);
        // The sleds keep the order's coins as their own rewards instead of paying them out, and
        // Santa has no view while those rewards wait.
        Assert.Equal(Coins(order), sleds.Rewards.Single(r => r.id == DataManager.items.coinsId).Count);
        Assert.Null(santa.ViewObject);

        // Away, the sled keeps the rewards; it comes back to its board.
        EngineHost.Advance(4);
        Assert.NotEqual(home, sled.transform.position);
        Assert.True(EngineHost.Click(sled.gameObject));
        // A click while the sled is away opens the orders window but keeps the rewards; the window
        // is closed and 8 more seconds bring the sled home.
        Assert.NotEmpty(sleds.Rewards);
        Assert.True(Game.Press(Orders, "closeButton"));
        EngineHost.Advance(8);
        Assert.Equal(home, sled.transform.position);

        // The rewards wait through a restart, Santa hidden; a tap takes them and Santa comes back.
        player = Game.Restart();
        sleds = player.Entities.GetEntity<EntitySleds>();
        santa = player.Entities.GetEntity<EntitySanta>();
        sled = sleds.ViewGameObject.GetComponentInChildren<Sleds>();
        Assert.Equal(home, sled.transform.position);
        Assert.Null(santa.ViewObject);
        Assert.True(EngineHost.Click(sled.gameObject));
        Assert.Empty(sleds.Rewards);
        // At home a click pays the kept coins on top of the count taken before sending, and opens
        // no window.
        Assert.Equal(coins + Coins(order), player.Items.Coins.Count);
        Assert.False(Orders.IsOpened);
        // Santa walks, now and then stopping a while.
        var start = santa.ViewObjectPosition;
        // Santa's position is checked every half second for up to ten seconds; one change is
        // enough, since he may stand still for a while.
        Assert.Contains(Enumerable.Range(0, 20), i => { EngineHost.Advance(0.5f); return santa.ViewObjectPosition != start; });
        Assert.NotNull(santa.Quest);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SantasDeliveriesBuildTheSnowman()
    {
        var player = Game.Start();
        var snowman = player.Entities.GetEntity<EntitySnowman>();
        var santa = player.Entities.GetEntity<EntitySanta>();
        var wanted = santa.Quest.tasks[0].itemID;
        GiveGoods(player);

        // Game.HandIn gives Santa the goods his quest asks for. The item goes to the snowman, and
        // Santa's next quest wants a different item.
        Game.HandIn(santa);
        Assert.Equal(new[] { wanted }, snowman.ItemsAcquired);
        Assert.NotEqual(wanted, santa.Quest.tasks[0].itemID);

        snowman = Game.Restart().Entities.GetEntity<EntitySnowman>();
        Assert.Equal(new[] { wanted }, snowman.ItemsAcquired);
        var shown = snowman.ViewGameObject.GetComponentsInChildren<SpriteRenderer>().Where(r => r.enabled).ToArray();
        // With one delivery made, exactly one sprite renderer is enabled after the restart, and
        // its sprite must be the nose.
        Assert.Equal("nose", shown.Single().sprite.name);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheTreeGivesPresentsForJoyAndGrowsWithDecorations()
    {
        var player = Game.Start();
        var tree = player.Entities.GetEntity<EntityChristmasTree>();
        var indicator = GUIManager.Instance.GetWindow<UIChristmasTreeIndicator>();
        player.Items.AddItem(tree.JoyItem.id, tree.JoyNeeded + 5, null);
        Assert.True(indicator.IsOpened);
        // Joy of need + 5 opens the tree's indicator, whose slider text reads current/needed.
        Assert.Equal(tree.JoyCurrent + "/" + tree.JoyNeeded, indicator.Slider.GetComponentInChildren<UnityEngine.UI.Text>(true).text);

        // The presents are the stored rewards of the quest the tap adds.
        int quests = player.Tasks.ActiveQuests.Count, stored = player.Items.totalCount();
        QuestInfo presents = null;
        // The handler captures the last active quest at the first task update, which is the
        // presents quest the tap adds; ?? keeps that first capture through later updates.
        player.Tasks.OnUpdate += () => presents = presents ?? player.Tasks.ActiveQuests.Last();
        Assert.True(EngineHost.Click(tree.ViewGameObject));
        Assert.Equal(0, tree.JoyCurrent);
        // Stored goods rise by exactly the stored items among the presents' rewards, and the quest
        // count ends where it began, so the presents quest is added and completed within the tap.
        Assert.Equal(stored + presents.rewards.Where(r => player.Items.IsStored(r.itemID)).Sum(r => r.itemCount), player.Items.totalCount());
        Assert.Equal(quests, player.Tasks.ActiveQuests.Count);

        // Not ready, a tap opens the tree's window; a garland dragged onto the tree raises its level.
        player.Items.AddItem(30, 1, null);
        Assert.True(EngineHost.Click(tree.ViewGameObject));
        EngineHost.Advance(1);
        var garland = GUIManager.Instance.GetWindow<UIChristmasTree>().GetComponentsInChildren<ReceipeItem>().First(r => r.receipeCraftData.Item.id == 30);
        var onTree = EngineHost.ScreenPoint(tree.ViewGameObject);
        // The drag path starts and ends on the tree's screen point, so the garland recipe is
        // dropped onto the tree; the tree level becomes 1 and stays 1 after a restart.
        Assert.True(EngineHost.Drag(garland.gameObject, null, onTree, onTree));
        Assert.Equal(1, tree.TreeLevel);

        Assert.Equal(1, Game.Restart().Entities.GetEntity<EntityChristmasTree>().TreeLevel);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AReadyTreeWithFullStorageKeepsItsJoyAndAddsNoQuest()
    {
        var player = Game.Start();
        var tree = player.Entities.GetEntity<EntityChristmasTree>();
        player.Items.AddItem(tree.JoyItem.id, tree.JoyNeeded, null);
        int free = player.Items.Size - player.Items.totalCount();
        // free is the room left in storage, so adding that many of item 10 fills it exactly.
        player.Items.AddItem(10, free, null);
        int quests = player.Tasks.ActiveQuests.Count;

        // The tap finds no room (the presents always hold a stored item) and shows the storage prompt, not the tree's window.
        Assert.True(EngineHost.Click(tree.ViewGameObject));
        Assert.True(Game.Window<UIExtendStorageInterface>().IsOpened);
        Assert.False(Game.Window<UIChristmasTree>().IsOpened);
        // The joy is not spent when the presents cannot be stored.
        Assert.Equal(tree.JoyNeeded, tree.JoyCurrent);
        Assert.Equal(quests, player.Tasks.ActiveQuests.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheQuestDeskShowsWhichQuestsAreReady()
    {
        var player = Game.Start();
        var desk = player.Entities.GetEntity<EntityRepairable>().ViewGameObject.GetComponent<DeskController>();
        var quest = player.Tasks.ActiveQuests[0];
        // Before anything is held, every desk icon shows the active sprite.
        Assert.All(desk.Icons, i => Assert.Same(desk.IconActive, i.sprite));

        foreach (var task in quest.tasks) player.Items.AddItem(task.itemID, task.itemCount, null);
        Assert.Same(desk.IconReady, desk.Icons[0].sprite);
        player.Items.RemoveItem(quest.tasks[0].itemID, 1);
        // Holding all of the first quest's items turns icon 0 to ready, and removing one turns it
        // back, so the icon follows the held count both ways.
        Assert.Same(desk.IconActive, desk.Icons[0].sprite);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ANewQuestCountsTheItemsAlreadyHeldAgainAfterALoad()
    {
        var player = Game.Start();
        var santa = player.Entities.GetEntity<EntitySanta>();
        GiveGoods(player);
        Game.HandIn(santa);

        // Santa's next quest starts from the goods held, its giver unlocked.
        var task = santa.Quest.tasks[0];
        Assert.Equal(QuestState.Active, santa.Quest.state);
        int held = player.Items.ItemCount(task.itemID);
        // The new quest's progress starts from the count already held rather than from zero, and
        // the load restores that same progress.
        Assert.Equal(held, task.progress);

        santa = Game.Restart().Entities.GetEntity<EntitySanta>();
        Assert.Equal(held, santa.Quest.tasks[0].progress);
        Assert.Empty(EngineHost.Exceptions);
    }
}
