/*
 * Tests the game's links to outside services through test doubles: store purchases and receipt
 * checks on each platform, social sign-in with the friends quest, offerwall currency, local
 * reminders on pause, and analytics at load. Each test first sets the double's state, such as an
 * approved payment, a signed-in user or available content, then drives the UI and checks gems,
 * scheduled notifications or logged events.
 */
using System.Linq;
using Facebook.Unity;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Window;
using Mimenia.SDK.Plugins;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceTests
{
    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer, true)]   // no receipt check off the devices
    [InlineData(RuntimePlatform.Android, false)]      // Google Play: the receipt is refused
    [InlineData(RuntimePlatform.IPhonePlayer, false)] // App Store: the receipt is refused
    [InlineData(RuntimePlatform.WebGLPlayer, true)]   // Facebook canvas payment
    public void ABankBundleIsGrantedOnlyWhenPaidAndItsReceiptHolds(RuntimePlatform _platform, bool _granted)
    {
        // The platform chosen at start decides which store path the purchase takes.
        var player = Game.Start(_platform);
        FB.TestSignIn("buyer");
        Assert.True(EngineHost.Click(Game.Button(UIMainInterface.MainInterface, "addCrystalButton")));
        EngineHost.Advance(1);
        var bundle = GUIManager.Instance.GetWindow<UIBank>().GetComponentsInChildren<BankItem>().First();
        int gems = player.Items.Gems.Count;

        // A press without an approved payment grants nothing.
        Assert.True(EngineHost.Click(Game.Button(bundle, "buyButton")));
        Assert.Equal(gems, player.Items.Gems.Count);
        // Paid at the store of the platform.
        if (_platform == RuntimePlatform.WebGLPlayer)
            FB.Canvas.ApproveNextPayment();
        else
            UnityPurchasing.ApproveNextPurchase();
        Assert.True(EngineHost.Click(Game.Button(bundle, "buyButton")));
        // A grant adds the bundle's amount; on the platforms whose receipt is refused, the gem
        // count stays the same.
        Assert.Equal(gems + (_granted ? bundle.Good.amount : 0), player.Items.Gems.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheFriendsQuestGivesItsThreeRewardsThenLeavesTheHud()
    {
        var player = Game.Start();
        // Adds only the experience still missing for level 5, whatever the starting amount.
        player.Items.AddItem(DataManager.items.expId, DataManager.levelData.GetExpToLevel(5) - player.Items.Experience.Count, null);
        var hud = UIMainInterface.MainInterface;

        // Signed in from the friends window, with ten friends who play.
        Assert.True(EngineHost.Click(Game.Button(hud, "friendsButton")));
        FB.TestSignIn("me");
        // Ten friends named f1 to f10.
        FB.TestSetFriends(Enumerable.Range(1, 10).Select(i => "f" + i).ToArray());
        Assert.True(Game.Press(GUIManager.Instance.GetWindow<UIFriendsInterface>(), "loginButton"));

        Assert.True(EngineHost.Click(Game.Button(hud, "fbButton")));
        var gift = GUIManager.Instance.GetWindow<UIGemsGift>();
        var quest = GUIManager.Instance.GetWindow<UISuperFriendly>();
        var backdrop = GUIManager.Instance.GetComponentInChildren<WindowBackground>(true).transform;
        int gems = player.Items.Gems.Count;
        foreach (var step in quest.buttons)
        {
            // Each gift opens over the quest window; taken, the backdrop is right behind the quest again.
            Assert.True(EngineHost.Click(step.button.gameObject));
            Assert.True(EngineHost.Click(gift.GetRewardButton.gameObject));
            // The backdrop sits one sibling below the quest window, directly behind it.
            Assert.Equal(quest.transform.GetSiblingIndex() - 1, backdrop.GetSiblingIndex());
        }
        // The three rewards add 3, 5 and 10 gems, 18 in all.
        Assert.Equal(gems + 3 + 5 + 10, player.Items.Gems.Count);
        Assert.False(Game.Button(hud, "fbButton").activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GemsEarnedOnTheOfferwallAreGrantedOnce()
    {
        var player = Game.Start();
        // The placement must have content for the button to show it.
        TJPlacement.SetContentAvailable("Default", true);
        Assert.True(EngineHost.Click(Game.Button(UIMainInterface.MainInterface, "freeCrystallButton")));
        Assert.Equal(new[] { "Default" }, TJPlacement.Shown);

        // An offer done: its window gives the gems, and a balance check on resume gives none again.
        int gems = player.Items.Gems.Count;
        Tapjoy.AwardCurrency(7);
        Assert.True(EngineHost.Click(GUIManager.Instance.GetWindow<UITapJoy>().GetRewardButton.gameObject));
        // The resume triggers a balance check, and the total shows the 7 gems were not granted a
        // second time.
        EngineHost.Pause(false);
        EngineHost.Advance(3);
        Assert.Equal(gems + 7, player.Items.Gems.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void APauseOnAndroidSchedulesTheRemindersAndAResumeCancelsThem()
    {
        var player = Game.Start(RuntimePlatform.Android);
        // The goat is fed: its job ends within the hour.
        var goat = player.Entities.GetEntities().OfType<EntityMovingProducer>().First();
        Assert.True(Game.Tap(goat.ViewGameObject));
        var feed = GUIManager.Instance.GetWindow<UIClickers>().GetComponentsInChildren<DragItemPrefab>().First();
        // The feed is dropped at the goat's screen position, with no target object.
        Assert.True(EngineHost.Drag(feed.gameObject, null, EngineHost.ScreenPoint(goat.ViewGameObject)));

        // The goat's reminder, then one a day for 13 days, each with its text and the game's name.
        EngineHost.Pause(true);
        // Sorted by id, so the goat reminder comes first, followed by the daily ones.
        var reminders = LocalNotification.Scheduled.OrderBy(n => n.Id).ToArray();
        Assert.Equal(Enumerable.Range(1, 14), reminders.Select(n => n.Id));
        Assert.InRange(reminders[0].DelaySeconds, 1, 3600);
        // Day d is set d times 86400 seconds ahead; for example, day 3 is 259200 seconds.
        Assert.Equal(Enumerable.Range(1, 13).Select(d => d * 86400L), reminders.Skip(1).Select(n => n.DelaySeconds));
        // The messages are the localized texts of the animal key followed by NOTIF_DAY1 to
        // NOTIF_DAY13.
        Assert.Equal(new[] { "NOTIF_Animal" }.Concat(Enumerable.Range(1, 13).Select(d => "NOTIF_DAY" + d)).Select(k => Language.Get(k)),
            reminders.Select(n => n.Message));
        Assert.All(reminders, n => Assert.Equal(CurrentBundle.name, n.Title));

        EngineHost.Pause(false);
        // The resume cancels every scheduled reminder.
        Assert.Empty(LocalNotification.Scheduled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheLoadAndTheTutorialAreLoggedForTheLoadedPlayer()
    {
        var player = Game.StartNew();
        // Only events logged for this player's IMEI are considered.
        var events = MimeniaAnalytics.Events.Where(e => e.Player == player.IMEI).ToArray();
        Assert.Contains(events, e => e.Tag == AnalyticsTag.LOADING_END);
        Assert.Contains(events, e => e.Tag == AnalyticsTag.TUTORIAL_STAGE_BEGIN && (string)e.Args[0] == Game.FirstRun);
        Assert.Contains(events, e => e.Tag == AnalyticsTag.TUTORIAL_STAGE_BEGIN && (string)e.Args[0] == "tut_wood");
        Assert.Empty(EngineHost.Exceptions);
    }
}
