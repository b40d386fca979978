using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Fences;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The town's world jobs, played from the start: customers, port, animals, production, clickers, areas and fences.
public class TownTests
{
    private const int Wood = 10, Milk = 11, Bread = 12;

    private static ItemDatabase Db { get { return DataManager.items; } }

    // Drags a window's tile onto a world object once it is the nearest under the pointer.
    private static bool DragOnto(Component _tile, EntityBase _target)
    {
        var view = _target.ViewGameObject;
        Game.Wait(() => Game.Finds(view, EngineHost.ScreenPoint(view), false));
        return EngineHost.Drag(_tile.gameObject, null, EngineHost.ScreenPoint(view));
    }

    private static EntityCitizen Citizen(Player _player)
    {
        return _player.Entities.GetEntities<EntityCitizen>().Find(c => c.GetType() == typeof(EntityCitizen));
    }

    [Fact]
    public void CustomersAreServedAndCitizensTakeTheirNextQuest()
    {
        var player = Game.Start();
        var window = GUIManager.Instance.GetWindow<UIMobsInterface>();

        // The tourist walks into its trade zone and waits there; its items are handed in for the rewards.
        var tourist = player.Entities.GetEntity<EntityTourist>();
        var zone = player.Entities.GetEntity<EntityTradeZone>();
        Game.Wait(() => tourist.IsWaitingForQuest);
        Assert.True((tourist.ViewObjectPosition - zone.ViewObjectPosition).magnitude < 1f);
        var quest = tourist.Quest;
        player.Items.AddItems(quest.tasks.ToItems(), null);
        int coins = player.Items.Coins.Count;
        Game.HandIn(tourist);
        Assert.False(window.IsOpened);
        Assert.Equal(QuestState.Complete, quest.state);
        Assert.Equal(coins + quest.rewards.Find(r => r.itemID == Db.coinsId).itemCount, player.Items.Coins.Count);

        // A citizen whose quest is rejected, then one whose quest is handed in, carries another at once.
        var citizen = Citizen(player);
        quest = citizen.Quest;
        Assert.True(Game.Tap(citizen.ViewGameObject) && Game.Press(window, "noButton"));
        Assert.Equal(QuestState.Rejected, quest.state);
        quest = citizen.Quest;
        Assert.Contains(quest, player.Tasks.ActiveQuests);
        player.Items.AddItems(quest.tasks.ToItems(), null);
        Game.HandIn(citizen);
        Assert.Equal(QuestState.Complete, quest.state);
        Assert.Contains(citizen.Quest, player.Tasks.ActiveQuests);

        // After a restart it is back with that quest.
        var saved = citizen.Quest.Serialize().ToString();
        player = Game.Restart();
        Assert.Equal(saved, Citizen(player).Quest.Serialize().ToString());
        Assert.Contains(Citizen(player).Quest, player.Tasks.ActiveQuests);

        // Told to leave, a tourist holding a quest walks out to the exit before it is gone.
        player = Game.Start();
        tourist = player.Entities.GetEntity<EntityTourist>();
        Game.Wait(() => tourist.IsWaitingForQuest);
        TouristSpawner.Instance.MaxTourists = 0;
        EngineHost.Advance(15);
        Assert.Contains(tourist, player.Entities.GetEntities<EntityTourist>());
        EngineHost.Advance(15);
        Assert.DoesNotContain(tourist, player.Entities.GetEntities<EntityTourist>());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ATradeZoneAsksForTheItemATouristSaved()
    {
        var player = Game.Start();
        player.Items.AddItem(Db.expId, DataManager.levelData.GetExpToLevel(2), null);
        var zone = player.Entities.GetEntity<EntityTradeZone>();
        foreach (var id in new[] { Milk, Bread })
        {
            for (int i = 0; i < 10; i++)
            {
                var quest = zone.GetTask(Db[id]);
                Assert.Equal(id, quest.tasks[0].itemID);
                player.Tasks.QuestCancel(quest);
            }
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ShowingAnItemOnlyClickersGiveWaitsForTheNextOne()
    {
        var player = Game.Start();
        // Only clickers give wood once the tree's presents give none.
        player.Entities.GetEntity<EntityChristmasTree>().JoyGenerator.RewardList.Items.RemoveAll(e => e.Id == Wood);
        EngineHost.Run(30);

        // A citizen's quests are rejected until one asks for wood first.
        var citizen = Citizen(player);
        var window = GUIManager.Instance.GetWindow<UIMobsInterface>();
        for (int i = 0; i < 30 && citizen.Quest.tasks[0].itemID != Wood; i++)
            Assert.True(Game.Tap(citizen.ViewGameObject) && Game.Press(window, "noButton"));

        // With every wood clicker taken, its window shows when the next comes.
        foreach (var clicker in ClickerObject.Existing.FindAll(c => c.Info.ItemId == Wood))
            Assert.True(clicker.Collect());
        EngineHost.Advance(2.5f);
        Assert.DoesNotContain(ClickerObject.Existing, c => c.Info.ItemId == Wood);
        Assert.True(Game.Tap(citizen.ViewGameObject) && Game.Press(window, "showItemButton"));
        Assert.False(window.IsOpened);
        Assert.StartsWith(Language.Get("clicker_appear", ""), SoaringText.instance.GetComponentInChildren<Text>().text);

        // The camera moves to the next wood clicker when it appears.
        EngineHost.Advance(10);
        var next = ClickerObject.Existing.First(c => c.Group.Index == 1);
        Assert.Equal(next.transform.position.SetY(0f), GameCamera.instance.LookAt);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Pays each box of the port with the items it asks for (a clicker lying before one is taken first).
    private static void PayBoxes(Player _player, EntityPort _port)
    {
        foreach (var request in _port.Requests)
            _player.Items.AddItem(request.Item.id, request.Item.Count, null);
        foreach (var box in _port.ViewGameObject.GetComponentsInChildren<BoatBoxes>())
        {
            for (int i = 0; i < 2 && !box.TargetRequest.IsComplete; i++)
                Game.Tap(box.gameObject);
            Assert.True(box.TargetRequest.IsComplete);
        }
    }

    [Fact]
    public void TheShipSailsWhenEveryBoxIsPaidAndBringsItsRewardsBack()
    {
        // The ship comes in and its boxes open; after a load the port's quests are still the player's.
        Game.Start();
        var player = Game.Restart();
        var port = player.Entities.GetEntity<EntityPort>();
        EngineHost.Advance(5);
        Assert.All(port.Requests, r => Assert.Contains(r.BaseQuest, player.Tasks.ActiveQuests));

        // Paid, the ship leaves; the desk counts its trip down, also after a restart.
        PayBoxes(player, port);
        Assert.False(port.Ship.available);
        var desk = port.ViewGameObject.GetComponentInChildren<DeskShipController>();
        Assert.Equal(Mimenia.SDK.Tools.Clocks.SecToTime(port.SecondsTillArrival), desk.TimeText.text);
        EngineHost.Advance(10);
        player = Game.Restart();
        port = player.Entities.GetEntity<EntityPort>();
        desk = port.ViewGameObject.GetComponentInChildren<DeskShipController>();
        EngineHost.Advance(2);
        Assert.Contains(desk.TimeText.text, new[] { port.SecondsTillArrival, port.SecondsTillArrival + 1 }.Select(s => Mimenia.SDK.Tools.Clocks.SecToTime(s)));

        // On time it is back; a tap on the port takes the rewards and new boxes open.
        var rewards = port.Requests.SelectMany(r => r.Rewards).Where(r => r.id == Db.coinsId).Sum(r => r.Count);
        int coins = player.Items.Coins.Count;
        EngineHost.Advance(port.SecondsTillArrival + 5, 0.5f);
        Assert.True(port.Ship.available);
        Assert.Equal("", desk.TimeText.text);
        Assert.True(Game.Tap(port.ViewGameObject));
        Assert.Equal(coins + rewards, player.Items.Coins.Count);
        EngineHost.Advance(4);

        // Sped up with gems, the next trip is back at once.
        PayBoxes(player, port);
        int gems = player.Items.Gems.Count, price = Mimenia.SDK.Tools.GamePricing.SpeedUpPrice(port.NextArriveTime);
        Assert.True(Game.Tap(port.ViewGameObject) && Game.Press(GUIManager.Instance.GetWindow<UISpeedUpShip>(), "couseNowButton"));
        Assert.Equal(gems - price, player.Items.Gems.Count);
        EngineHost.Advance(7);
        Assert.True(port.Ship.available);
        rewards = port.Requests.SelectMany(r => r.Rewards).Where(r => r.id == Db.coinsId).Sum(r => r.Count);
        coins = player.Items.Coins.Count;
        Assert.True(Game.Tap(port.ViewGameObject));
        Assert.Equal(coins + rewards, player.Items.Coins.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheGoatWandersGivesMilkAndIsFedWhenHungry()
    {
        var player = Game.Start();
        var goat = player.Entities.GetEntity<EntityMovingProducer>();
        var unit = goat.ViewGameObject.GetComponent<Unit>();

        // Each tap takes its milk and it walks on, until its charges are spent and it stands hungry.
        for (int i = 1; i <= 4; i++)
        {
            EngineHost.Advance(31);
            Assert.True(Game.Tap(goat.ViewGameObject));
            Assert.Equal(i, player.Items.ItemCount(Milk));
            Assert.Equal(i < 4, unit.IsMoving);
        }

        // A tap then opens its feed window; the feed dragged onto it starts it again.
        var window = GUIManager.Instance.GetWindow<UIClickers>();
        player.Items.AddItem(Wood, 2, null);
        Assert.True(Game.Tap(goat.ViewGameObject) && window.IsOpened);
        Assert.True(DragOnto(window.GetComponentsInChildren<DragItemPrefab>().Single(), goat));
        Assert.Equal(0, player.Items.ItemCount(Wood));
        EngineHost.Advance(4);
        Assert.True(Game.Tap(goat.ViewGameObject));
        Assert.Equal(5, player.Items.ItemCount(Milk));
        Assert.True(unit.IsMoving);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ABakeryQueuesJobsInItsSlotsAndSellsOneMore()
    {
        var player = Game.Start();
        EntityProducer Bakery() => player.Entities.GetEntities<EntityProducer>().Find(e => e.EntityData.name == "bakery");
        var jobs = Bakery().GetData<ComponentJobQueueData>();
        var window = GUIManager.Instance.GetWindow<UIFactory>();
        player.Items.AddItem(Milk, 8, null);

        // One job runs and one waits: a third finds both slots taken.
        Assert.True(Game.Tap(Bakery().ViewGameObject) && window.IsOpened);
        var recipe = window.GetComponentsInChildren<ReceipeItem>().Single();
        for (int i = 0; i < 3; i++)
            DragOnto(recipe, Bakery());
        Assert.Equal(2, jobs.GetJobs().Count);
        Assert.Equal(4, player.Items.ItemCount(Milk));

        // The next slot, right after the one waiting, is bought for gems and takes another job.
        var panel = window.GetComponentInChildren<TaskPanel>();
        var buy = panel.GetComponentsInChildren<Button>().Single(b => b.name == "OpenClotButton");
        Assert.Equal(1, buy.GetComponentInParent<TaskItem>().index);
        int gems = player.Items.Gems.Count;
        Assert.Equal("5", buy.transform.parent.Find("priceText").GetComponent<Text>().text);
        Assert.True(EngineHost.Click(buy.gameObject));
        Assert.Equal(gems - 5, player.Items.Gems.Count);
        DragOnto(recipe, Bakery());
        Assert.Equal(3, jobs.GetJobs().Count);

        // A speed-up ends the running job; its bread is taken from the window.
        Assert.True(EngineHost.Click(panel.SpeedUpButton.gameObject));
        Assert.Equal(gems - 6, player.Items.Gems.Count);
        Assert.True(EngineHost.Click(window.GetComponentsInChildren<DropPanelItem>().Single().gameObject));
        Assert.Equal(1, player.Items.ItemCount(Bread));

        // The bought slot and the queue are kept; the next bread is ready in a minute and taken with a tap.
        player = Game.Restart();
        jobs = Bakery().GetData<ComponentJobQueueData>();
        Assert.Equal(3, jobs.GetQueueSlots());
        Assert.Equal(2, jobs.GetJobs().Count);
        EngineHost.Advance(61, 0.5f);
        Assert.True(Game.Tap(Bakery().ViewGameObject));
        Assert.Equal(2, player.Items.ItemCount(Bread));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnimalAndAnimatedClickersGiveTheirItemsUntilTheirGroupRests()
    {
        var player = Game.Start();
        var area = AreaManager.instance.Areas.First(a => !a.Unlocked);
        int wood = player.Items.ItemCount(Wood);

        // Firs grow in the next area: bought, it brings a level and the clickers anew.
        Assert.True(EngineHost.Click(area.gameObject));
        EngineHost.Advance(1);
        var fir = ClickerObject.Existing.OfType<ClickerObjectAnimated>().Single();
        Assert.True(area.Contains(fir.transform.position));
        fir.Group.RestoreSpeed = 0.5f;
        Assert.True(Game.Tap(fir.gameObject));
        Assert.Equal(wood + 2, player.Items.ItemCount(Wood));

        // The cow walks about; its group allows two taps, the second cow coming after the group's delay, a third not.
        ClickerObjectAnimal Cow() => ClickerObject.Existing.OfType<ClickerObjectAnimal>().SingleOrDefault();
        var at = Cow().transform.position;
        EngineHost.Advance(3);
        Assert.NotEqual(at, Cow().transform.position);
        for (int i = 1; i <= 2; i++)
        {
            Assert.True(Game.Tap(Cow().gameObject));
            Assert.Equal(2 * i, player.Items.ItemCount(Milk));
            EngineHost.Advance(21);
        }
        Assert.Null(Cow());

        // A fir's tap, with taps back in half a minute, is back at the first check after it.
        EngineHost.Advance(20);
        Assert.Equal(0, player.Clickers.GetClicks(fir.Group));

        // A used tap comes back after the group's restore time, and a cow with it.
        EngineHost.Advance(6 * 60, 0.5f);
        Assert.NotNull(Cow());
        Assert.Equal(1, player.Clickers.GetClicks(Cow().Group));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EveryClickerThatAppearsIsReachedByATap()
    {
        var player = Game.Start();
        // For an hour each clicker is tapped as it appears, groups refilling as their taps come back.
        int taps = 0;
        for (var end = Time.time + 60 * 60; Time.time < end; EngineHost.Advance(10, 0.5f))
        {
            ClickerObject clicker;
            while ((clicker = ClickerObject.Existing.Find(c => c.GetComponent<Collider>().enabled)) != null)
            {
                var count = player.Items.ItemCount(clicker.Info.ItemId) + clicker.Info.Count;
                Game.Tap(clicker.gameObject);
                Assert.Equal(count, player.Items.ItemCount(clicker.Info.ItemId));
                taps++;
            }
        }
        Assert.Equal(37, taps);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AreasAreBoughtInOrderOncePopulationAllows()
    {
        var player = Game.Start();
        player.Items.AddItem(Db.coinsId, 3000, null);
        var areas = AreaManager.instance.Areas.Where(a => !a.Unlocked).ToArray();
        int coins = player.Items.Coins.Count, exp = player.Items.Experience.Count;

        // The first costs 500 and gives 50 exp; the second asks for 10 people.
        Assert.True(EngineHost.Click(areas[0].gameObject));
        Assert.True(areas[0].Unlocked);
        Assert.Equal(coins - 500, player.Items.Coins.Count);
        Assert.Equal(exp + 50, player.Items.Experience.Count);
        Assert.True(EngineHost.Click(areas[1].gameObject));
        Assert.False(areas[1].Unlocked);
        Assert.Equal(Language.Get("population_need", 10), SoaringText.instance.GetComponentInChildren<Text>().text);

        // A second house from the shop brings them; the second area then costs 2000.
        var shop = GUIManager.Instance.GetWindow<ShopWindow>();
        Assert.True(EngineHost.Click(UIMainInterface.MainInterface.GetComponentsInChildren<Button>().Single(b => b.name == "shopButton").gameObject));
        var tile = shop.GetComponentsInChildren<ShopItem>().Single(t => t.entity.name == "house");
        EngineHost.Drag(tile.gameObject, null, new Vector2(Screen.width * 0.5f, 100f));
        Assert.True(EngineHost.Click(UIConfirmBuyEntity.instance.GetComponentsInChildren<Button>().Single(b => b.name == "confirmButton").gameObject));
        EngineHost.Advance(11);
        Assert.True(Game.Tap(player.Entities.GetEntity<EntityBuilder>().ViewGameObject));
        Assert.Equal(10, player.Population.Value);
        coins = player.Items.Coins.Count;
        Assert.True(EngineHost.Click(areas[1].gameObject));
        Assert.True(areas[1].Unlocked);
        Assert.Equal(coins - 2000, player.Items.Coins.Count);

        Game.Restart();
        Assert.All(AreaManager.instance.Areas, a => Assert.True(a.Unlocked));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AYardAnimalWalksInItsYardAndAnswersATap()
    {
        var player = Game.Start();
        var house = player.Entities.GetEntities().Find(e => e.EntityData.name == "house");
        var yard = house.GetData<ComponentMapObjectData>().mapObject;
        var animal = house.ViewGameObject.GetComponentInChildren<YardUnit>();

        // It walks about on the ground without leaving the yard.
        var start = animal.transform.position;
        for (int i = 0; i < 20; i++)
        {
            EngineHost.Advance(0.5f);
            var p = animal.transform.position;
            Assert.True(Mathf.Abs(p.x - yard.BoundingBox.center.x) <= 1f && Mathf.Abs(p.z - yard.BoundingBox.center.z) <= 1f && p.y == start.y);
        }
        Assert.NotEqual(start, animal.transform.position);

        // A tap on it stops it for two seconds with a squash, and selects its house.
        for (int i = 0; i < 40 && !animal.IsMoving; i++)
            EngineHost.Advance(0.1f);
        Assert.True(Game.Tap(animal.GetComponentInChildren<BoxCollider>().gameObject));
        Assert.Same(yard, Map.instance.Selected);
        Assert.NotNull(animal.appearance.ScalingNode.GetComponent<TweenScaleMulti>());
        var at = animal.transform.position;
        EngineHost.Advance(1.5f);
        Assert.Equal(at, animal.transform.position);
        EngineHost.Advance(1f);
        Assert.NotEqual(at, animal.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AFencedHouseHasOneDoorThatATapMoves()
    {
        var player = Game.Start();
        EngineHost.Run(2);
        FenceView[] Pieces() => HouseFenceBuilder.Instance.GetComponentsInChildren<FenceView>();
        int Door() => System.Array.FindIndex(Pieces(), p => p.GetComponent<SpriteRenderer>().sprite.name == "door");
        var house = player.Entities.GetEntities().Find(e => e.EntityData.name == "house").GetData<ComponentMapObjectData>().mapObject;

        // Pieces ring the house and hold their ground; the door is mid-front, the others fence.
        Assert.All(Pieces(), p => Assert.Same(house, p.Tile.House));
        Assert.All(Pieces(), p => Assert.False(MapSimple.Instance.IsFree(p.transform.position, Vector3.zero)));
        Assert.Equal(2, Door());
        Assert.Single(Pieces(), p => p.GetComponent<SpriteRenderer>().sprite.name == "door");

        // A tapped piece becomes the door, also when the ring is built again (a tourist's view comes in).
        var first = Pieces()[0];
        Assert.True(Game.Tap(first.gameObject));
        Assert.Equal(0, Door());
        EngineHost.Advance(6);
        Assert.False(first);
        Assert.Equal(0, Door());
        Assert.Single(Pieces(), p => p.GetComponent<SpriteRenderer>().sprite.name == "door");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ViewsShowTheirEntityAndANoticeFloatsUpBeforeAnyWindowOpens()
    {
        var player = Game.Start();
        // The house shows its sprite, the tourist its skeleton (data "skel": Spine/Tourist).
        var house = player.Entities.GetEntities().Find(e => e.EntityData.name == "house").ViewGameObject;
        Assert.Equal("house", house.GetComponent<HouseView>().GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.Equal("Tourist", player.Entities.GetEntity<EntityTourist>().ViewGameObject.GetComponent<SkeletonHandle>().Skeleton.skeletonDataAsset.name);

        // A tap on the port while the ship is away floats a notice, which fades out within a second and a half.
        var notice = SoaringText.instance.GetComponentInChildren<Text>(true);
        Assert.True(Game.Tap(player.Entities.GetEntity<EntityPort>().ViewGameObject));
        Assert.True(notice.gameObject.activeSelf);
        Assert.Equal(Language.Get("ship_back"), notice.text);
        EngineHost.Advance(1.5f);
        Assert.False(notice.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}
