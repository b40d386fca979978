/*
 * Window announcing a gem reward. Show records the amount as a pending credit and opens the
 * window, and OnClose runs that credit to the bank currency. Button listeners are attached on open
 * and removed on close, and the pending credit is cleared after it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using System;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Items;

public class UITapJoy : WindowBase
{
    private const string title_tag = "FB_FRIENDLY";
    public Text count;
    public Button GetRewardButton;
    public Button CloseButton;

    public Text title;

    private Action addGems;

    private void AddGems(int balance)
    {
        Mimenia.SDK.Player.Current.Items.AddItem(ItemDatabase.instance.bankCurrencyId, balance, gameObject);
    }

    public void Show(int countGems)
    {
        count.text = countGems.ToString();
        // Subscriptions add up: two Show calls before a close grant both amounts on that close.
        addGems += () => AddGems(countGems);
        Open();
    }

    public override void OnOpen()
    {
        // Both buttons only close the window, so the reward is credited in OnClose whichever one
        // is pressed.
        GetRewardButton.onClick.AddListener(delegate { Close(); });
        CloseButton.onClick.AddListener(delegate { Close(); });
        title.text = title_tag.Localize();
        base.OnOpen();
    }

    public override void OnClose()
    {
        addGems.Execute();
        CloseButton.onClick.RemoveAllListeners();
        GetRewardButton.onClick.RemoveAllListeners();
        addGems = null;
        base.OnClose();
    }
}
