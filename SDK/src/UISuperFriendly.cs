/*
 * Runs a three-step social quest: log in to Facebook, open a like page, then have at least ten
 * friends, each step granting gems through the UIGemsGift window. Progress is a static questStage
 * from 0 to 3, saved and restored under the "fbquest" key by callbacks registered in Awake. Each
 * UISuperFriendlyButton reports its FBType through onClick to FBButtonPressed, which acts only on
 * the step right after the current stage. Load then refreshes the buttons and the main interface's
 * quest button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Facebook.Unity;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;

public class UISuperFriendly : WindowBase
{

    public UISuperFriendlyButton[] buttons;
    public Button CloseButton;

    private System.Action<int> onClick;
    /// <summary>
    /// Static, so the stage is shared by all instances; QuestDone is true from stage 3.
    /// </summary>
    static private int questStage = 0;
    public static UISuperFriendly instance = null;
    public string LikeURL = "https://www.facebook.com/";

    public static int QuestStage
    {
        get
        {
            return questStage;
        }
    }

    public static bool QuestDone
    {
        get
        {
            return questStage >= 3;
        }
    }

    protected override void Awake()
    {
        instance = this;
        onClick += FBButtonPressed;
        // Unsubscribing first keeps a repeated Awake from registering the key twice.
        PlayerData.SerializationUnsubscribe("fbquest");
        PlayerData.SerializationSubscribe<JsonObject>("fbquest", OnSerialize, OnDeserialize);
    }

    private void OnDeserialize(Player player, JsonObject jsonObject)
    {
        // Missing data restores stage 0.
        questStage = JSONHelper.Get<int>(jsonObject, "questStage", 0);
    }

    private JsonObject OnSerialize(Player player)
    {
        var data = new JsonObject();
        data["questStage"] = questStage;
        return data;
    }

    public void FBButtonPressed(int FBType)
    {
        // Completed or earlier steps are ignored; with the stage checks below, steps can only
        // advance 1, 2, 3 in order.
        if (FBType <= questStage)
        {
            return;
        }

        if (FBType == 1 && questStage == 0)
        {
            bool fbLogedIn = SocialManager.facebookLoggedIn;
            if (fbLogedIn)
            {
                questStage = 1;
                Load();
                var giftWindow = GUIManager.Instance.GetWindow<UIGemsGift>();
                giftWindow.Init(() =>
                {
                    Player.Current.Items.AddItem(new Item(Player.Current.Items.Gems.id, 3), null, ProcessMethod.Silent, DisplayType.Normal);
                }, Player.Current.Items.Gems.id, 3, "FB_QUEST_1");
            }
            else
            {
                // Load is handed to the login call and the stage is not advanced here, so step 1
                // is claimed on a later press.
                SocialManager.FacebookLogin(Load);
            }
        }
        else if (FBType == 2 && questStage == 1)
        {
            NativeTools.OpenURL(LikeURL);
            // The stage advances once the URL is opened, with no further check.
            questStage = 2;
            var giftWindow = GUIManager.Instance.GetWindow<UIGemsGift>();
            giftWindow.Init(() =>
            {
                Player.Current.Items.AddItem(new Item(Player.Current.Items.Gems.id, 5), null, ProcessMethod.Silent, DisplayType.Normal);
            }, Player.Current.Items.Gems.id, 5, "FB_QUEST_2");
            Load();
        }
        else if (FBType == 3 && questStage == 2)
        {
            List<SocialManager.SocialData> firends = SocialManager.friends;
            if (firends.Count >= 10)
            {   // invite done
                questStage = 3;
                var giftWindow = GUIManager.Instance.GetWindow<UIGemsGift>();
                giftWindow.Init(() =>
                {
                    Player.Current.Items.AddItem(new Item(Player.Current.Items.Gems.id, 10), null, ProcessMethod.Silent, DisplayType.Normal);
                }, Player.Current.Items.Gems.id, 10, "FB_QUEST_3");
                Load();
            }
            else
            {
                // Below ten friends an app request is sent and the window closes, leaving the
                // stage at 2.
                SocialManager.AppRequest();
                Close();
            }
        }
    }

    public void Load()
    {
        // The main-interface quest button stays visible until stage 3.
        UIMainInterface.MainInterface.ShowFBButton(QuestStage < 3);

        foreach (UISuperFriendlyButton btn in buttons)
        {
            btn.Init(onClick);
        }
    }

    public override void OnOpen()
    {
        // Listeners are added per open and removed in OnClose, so reopening does not stack them.
        CloseButton.onClick.AddListener(() => { Close(); });
        Load();
        base.OnOpen();
    }

    public override void OnClose()
    {
        CloseButton.onClick.RemoveAllListeners();
        base.OnClose();
    }
}
