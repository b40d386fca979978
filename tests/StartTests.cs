/*
 * Loads a brand-new player and checks the city against the bundled "City" JSON resource. It
 * compares the coin count and the set of entity ids, requires at least one entity of each listed
 * kind, and checks that the first-run tutorial is running.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartLoadsTheStartingCityForANewPlayer()
    {
        var player = Game.StartNew();
        // Thirty time steps let loading finish.
        EngineHost.Run(30);

        Assert.True(player.Loaded);
        var city = JSONHelper.Parse(Resources.Load<TextAsset>("City").text);
        // Reads itm, then i, then the coin id's key, falling back to 0 where any step is missing.
        Assert.Equal(city.Get("itm", (JsonObject)null).Get("i", (JsonObject)null).Get(DataManager.items.coinsId.ToString(), 0), player.Items.ItemCount(DataManager.items.coinsId));
        var cityIds = city.Get("ent", (JsonObject)null).Get("e", (JsonArray)null).Select(e => ((JsonObject)e).Get("eid", 0));
        // Both id lists are sorted, so order doesn't matter but duplicates must match.
        Assert.Equal(cityIds.OrderBy(id => id), player.Entities.GetEntities().Select(e => e.EntityData.id).OrderBy(id => id));
        foreach (var type in new[] { typeof(EntityRepairable), typeof(EntityBoard), typeof(EntitySleds), typeof(EntitySanta),
            typeof(EntitySnowman), typeof(EntityChristmasTree), typeof(EntityPort), typeof(EntityTradeZone), typeof(EntityTourist),
            typeof(EntityCitizen), typeof(EntityClearable), typeof(EntityGarbage), typeof(EntityMovingProducer) })
        {
            // Each listed entity type needs at least one instance in the loaded city.
            Assert.Contains(player.Entities.GetEntities(), e => type.IsInstanceOfType(e));
        }
        // The new player's first-run tutorial has begun.
        Assert.True(Resources.Load<Tutorial>("Tutorials/" + Game.FirstRun).IsRunning);
        Assert.Empty(EngineHost.Exceptions);
    }
}
