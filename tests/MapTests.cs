/*
 * Plays the map's clearing flows through the engine host. Tapping a stump or a piece of debris
 * opens its window, and dragging that window's tool over the object's parts, or onto the object,
 * clears it, pays its reward and can drop an item on the ground. The two helpers do the tap and
 * the drag and return the entity, so each test can check that it has left the player's entities,
 * what was paid, and what survives Game.Restart.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using Xunit;

public class MapTests
{
    // Taps the obstacle, then drags its window's tool over each part for the given frames.
    private static EntityClearable DragToolOverStump(Player _player, int _framesPerPart)
    {
        var stump = _player.Entities.GetEntities().OfType<EntityClearable>().First();
        var view = stump.ViewGameObject;
        Assert.True(Game.Tap(view));
        var tool = GUIManager.Instance.GetWindow<UIClearableObject>().GetComponentsInChildren<DragItemPrefab>().First();
        // Each part's screen point is repeated _framesPerPart times, one point per drag frame, so
        // the tool stays that long over each part in turn; passing true includes inactive parts.
        var path = view.GetComponentsInChildren<ClearableObjectItem>(true)
            .SelectMany(p => Enumerable.Repeat(EngineHost.ScreenPoint(p.gameObject), _framesPerPart)).ToArray();
        Assert.True(EngineHost.Drag(tool.gameObject, null, path));
        return stump;
    }

    [Fact]
    public void DraggingTheToolOverEveryPartClearsTheObstacle()
    {
        var player = Game.Start();
        int exp = player.Items.Experience.Count;

        // Two thirds of a second on each part wears none through.
        var stump = DragToolOverStump(player, 20);
        Assert.Contains(stump, player.Entities.GetEntities());
        Assert.Equal(exp, player.Items.Experience.Count);

        var view = stump.ViewGameObject;
        // At 35 frames per part the obstacle goes. The view was taken before the drag, so its
        // destruction can still be checked after the entity is removed.
        DragToolOverStump(player, 35);
        Assert.DoesNotContain(stump, player.Entities.GetEntities());
        Assert.Equal(exp + 5, player.Items.Experience.Count);
        // Clearing leaves exactly one item on the ground.
        Assert.Single(ItemObject.Items);
        EngineHost.Advance(4);
        // Assert.False relies on the UnityEngine object's bool conversion, which is false once the
        // object has been destroyed.
        Assert.False(view);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnItemOnTheGroundIsKeptThenTappedUp()
    {
        var player = Game.Start();
        DragToolOverStump(player, 35);
        EngineHost.Advance(2);
        var position = ItemObject.Items.Single().transform.position;

        // Back after a restart, it can be tapped once it has popped in.
        player = Game.Restart();
        EngineHost.Advance(1);
        var item = ItemObject.Items.Single();
        // After the restart only the ground position must match, because SetY(0) zeroes the height
        // on both sides before they are compared.
        Assert.Equal(position.SetY(0f), item.transform.position.SetY(0f));
        var dropped = item.Item;
        int count = player.Items.ItemCount(dropped.id);
        Assert.True(Game.Tap(item.gameObject));
        // The tap takes the whole stack (the count rises by the item's Count) and the ground list
        // empties; a further restart must not bring the item back.
        Assert.Equal(count + dropped.Count, player.Items.ItemCount(dropped.id));
        Assert.Empty(ItemObject.Items);

        player = Game.Restart();
        Assert.Empty(ItemObject.Items);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Taps the debris and drops its window's tool on it.
    private static EntityGarbage DropToolOnDebris(Player _player)
    {
        var debris = _player.Entities.GetEntity<EntityGarbage>();
        Assert.True(Game.Tap(debris.ViewGameObject));
        var tool = Game.Window<UIGarbageInterface>().GetComponentsInChildren<DragItemPrefab>().Single();
        // The drag path is a single point, the debris's own screen position, so the tool is
        // dropped straight onto it.
        Assert.True(EngineHost.Drag(tool.gameObject, null, EngineHost.ScreenPoint(debris.ViewGameObject)));
        return debris;
    }

    [Fact]
    public void TheToolDroppedOnDebrisClearsItAndAMissingToolIsBoughtFirst()
    {
        // A saw held is used up; the debris goes and gives its coins.
        var player = Game.Start();
        // The tool the debris requires. The first case gives one so that the drop uses it; the
        // second starts over without it.
        var saw = player.Entities.GetEntity<EntityGarbage>().ItemRequired.id;
        int coins = player.Items.Coins.Count;
        player.Items.AddItem(saw, 1, null);
        var debris = DropToolOnDebris(player);
        int reward = debris.Rewards.Single(r => r.id == DataManager.items.coinsId).count;
        Assert.DoesNotContain(debris, player.Entities.GetEntities());
        Assert.Equal(0, player.Items.ItemCount(saw));
        Assert.Equal(coins + reward, player.Items.Coins.Count);

        // With none, the drop offers a saw for gems and clears the debris once it is bought.
        player = Game.Start();
        int gems = player.Items.Gems.Count;
        debris = DropToolOnDebris(player);
        Assert.Contains(debris, player.Entities.GetEntities());
        var need = Game.Window<UINeedBuyItem>();
        Assert.True(Game.Press(need.GetComponentsInChildren<BuyItemPrefab>().Single(), "buyItemButton"));
        Assert.True(Game.Press(need, "okButton"));
        // The bought tool costs its hard price in gems, and pressing ok lets the held-back drop
        // finish clearing.
        Assert.Equal(gems - Payment.GetHardPrice(new Item(saw, 1)), player.Items.Gems.Count);
        Assert.DoesNotContain(debris, player.Entities.GetEntities());
        // coins still holds the count from the first start, so a fresh start is expected to begin
        // with the same coins and pay the same reward.
        Assert.Equal(coins + reward, player.Items.Coins.Count);
        Assert.Empty(EngineHost.Exceptions);
    }
}
