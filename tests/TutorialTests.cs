using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    private static Tutorial FirstRun()
    {
        return Resources.Load<Tutorial>("Tutorials/FirstRun");
    }

    private static int Wood
    {
        get { return DataManager.items.entries.First(x => x.name == "wood").id; }
    }

    // Taps wood trees on the map, one after another, each once one is in sight (new ones grow in).
    private static void TapWood(int _count)
    {
        for (int i = 0; i < _count; i++)
            Game.TapClicker(c => c.Info.ItemId == Wood);
    }

    [Fact]
    public void ANewPlayerPlaysTheFirstRunTutorialToItsEndOnce()
    {
        Game.StartNew();
        Assert.True(FirstRun().IsRunning);
        Assert.Equal(GameCamera.Restrictions.NoDrag | GameCamera.Restrictions.NoCreating, GameCamera.GetRestrictions());

        // It waits for three wood; left after two, it goes on after a restart.
        TapWood(2);
        var player = Game.Restart();
        Assert.True(FirstRun().IsRunning);
        int level = player.level;
        var last = Game.TapClicker(c => c.Info.ItemId == Wood);

        // The level-up of its last stage leaves the tapped clicker's group full: no tap used, three others out.
        Assert.Equal(0, player.Clickers.GetClicks(last.Group));
        Assert.Equal(3, ClickerObject.Existing.Count(c => c != last && c.Group == last.Group));

        // Left while the stage fills the exp bar, it ends after a restart without a second level.
        Assert.True(FirstRun().IsRunning);
        player = Game.Restart();
        EngineHost.Advance(1);

        // Its last stage gives the next level and frees the map.
        Assert.False(FirstRun().IsRunning);
        Assert.Equal(level + 1, player.level);
        Assert.Equal(GameCamera.Restrictions.None, GameCamera.GetRestrictions());

        Game.Restart();
        Assert.False(FirstRun().IsRunning);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnUnfinishedTutorialGoesOnFromItsSavedStage()
    {
        // Saved in its second stage, it gives the next level with no wood gathered.
        var player = Game.Start(new JsonObject { { "r", 1 }, { "s", 1 } }, null);
        EngineHost.Advance(1);
        Assert.Equal(2, player.level);
        Assert.Equal(0, player.Items.ItemCount(Wood));
        Assert.False(FirstRun().IsRunning);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StepsThatWaitForAnAnimationOrAWalkEndWithIt()
    {
        var player = Game.Start();
        var stump = player.Entities.GetEntities().OfType<EntityClearable>().First();
        var tutorial = JsonUtility.FromJson<Tutorial>(("{'savegameKey':'test','Stages':[{'Entities':[" + stump.EntityData.id
            + "],'Actions':[{'$type':'TutorialActionGiveExp'},{'$type':'TutorialActionDestroy','WaitForAnimation':true}]}]}").Replace('\'', '"'));
        int level = player.level;

        // With the HUD turned off, the experience bar ends its animation at once.
        UIMainInterface.MainInterface.gameObject.SetActive(false);
        tutorial.Begin();
        Assert.Equal(level + 1, player.level);

        // The target is squashed, then removed, and the step ends.
        Assert.True(tutorial.IsRunning);
        EngineHost.Advance(1);
        Assert.DoesNotContain(stump, player.Entities.GetEntities());
        Assert.False(tutorial.IsRunning);

        // A step that waits for its targets' walk ends at once when none of them can walk.
        var storage = player.Entities.GetEntities().Find(e => e.EntityData.name == "Storage");
        tutorial = JsonUtility.FromJson<Tutorial>(("{'savegameKey':'walk','Stages':[{'Entities':[" + storage.EntityData.id
            + "],'Actions':[{'$type':'TutorialActionMovePath','Path':{'Points':[{'x':1,'y':0,'z':1}]}}]}]}").Replace('\'', '"'));
        tutorial.Begin();
        Assert.False(tutorial.IsRunning);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheSpeechBubbleGoesOnByItsButtonOrByATapOnTheMap()
    {
        var player = Game.Start();
        int next = 0;
        UITutorialInterface.Show("Welcome", () => next++);
        Assert.True(UITutorialInterface.IsOpen());
        Assert.True(EngineHost.Click(UITutorialInterface.NextButton.gameObject));
        Assert.Equal(1, next);
        EngineHost.Run(3);
        Assert.False(UITutorialInterface.IsOpen());

        // With no next step, its button is hidden and a tap anywhere closes it.
        UITutorialInterface.Show("Look around", null, UITutorialInterface.TutorialPosition.TopLeft, true);
        Assert.False(UITutorialInterface.NextButton.gameObject.activeSelf);
        EngineHost.Click(player.Entities.GetEntities().First().ViewGameObject);
        EngineHost.Run(3);
        Assert.False(UITutorialInterface.IsOpen());
        Assert.Equal(1, next);
        Assert.Empty(EngineHost.Exceptions);
    }
}
