using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartLoadsTheStartingCityForANewPlayer()
    {
        var player = Game.Start();
        EngineHost.Run(30);

        Assert.True(player.Loaded);
        Assert.Equal(500, player.Items.ItemCount(DataManager.items.coinsId));
        Assert.Empty(EngineHost.Exceptions);
    }
}
