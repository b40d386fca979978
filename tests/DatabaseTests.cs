using UnityEngine;
using Xunit;

public class DatabaseTests
{
    [Fact]
    public void DataManagerPublishesTheDatabasesReadFromTheDataFiles()
    {
        EngineHost.Shutdown();
        new GameObject("DataManager").AddComponent<DataManager>();

        Assert.NotNull(DataManager.items);
        Assert.NotNull(DataManager.entities);
        Assert.NotNull(DataManager.tasks);
        Assert.NotNull(DataManager.units);
        Assert.NotNull(DataManager.quests);
        Assert.NotNull(DataManager.levelData);
    }
}
