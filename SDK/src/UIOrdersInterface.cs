/*
 * An orders window for a quest board. Open stores the board in the static questManager, which the
 * detail and timer panels read, and subscribes to its task and completion events until OnClose.
 * Load fills one list item per quest over AnimationTime, raises OnAllItemsLoad and then selects an
 * order. SelectOrder shows the detail panel for an active quest or the timer panel for a waiting
 * one, and highlights it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Hint;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using System.Collections;
using Mimenia.SDK.Krestiki;

public class UIOrdersInterface : WindowBase
{
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private GUIList orderList;
    [SerializeField]
    private UIQuestProgressBar timerPanel;

    public UIOrderDetailPanel detailPanel;

	public static UIOrdersInterface Instance;

	public static event Action OnAllItemsLoad; 
	private int selected = -1;

	public static EntityBoard questManager { get; private set; }
    private static QuestInfo[] questList { get { return questManager.Tasks; } }
    

	protected override void Awake()
    {
		Instance = this;
        base.Awake();
        closeButton.onClick.AddListener(Close);
    }

    protected override bool TryOpen()
    {
        // The board's station unlock level gates opening, and it is 0 when there is no station; a
        // lower player level shows that level as a notice.
        var requiredStation = questManager.Station != null ? questManager.Station.GetUnlockLevel() : 0;
        if (Player.Current.level < requiredStation)
        {
            SoaringText.instance.Init(requiredStation, 1f);
            return false;
        }
        // Opening goes ahead only when TakeRewards returns false.
        return !questManager.TakeRewards();
    }

    public override bool Open(EntityBase _entity)
    {
		questManager = _entity as EntityBoard;
		if (questManager == null)
        {
            return false;
        }
        
		if (Open())
		{
            // The event's delegate type decides which Refresh overload each subscription binds to.
            questManager.OnGenerateTasks += Refresh;
            questManager.OnQuestComplete += Refresh;
			return true;
		}
		return false;
	}

	public override void OnOpen()
    {
        StartCoroutine(Load(-1));
		base.OnOpen();
	}

	public override void OnClose()
    {
        if (questManager != null)
        {
            questManager.OnGenerateTasks -= Refresh;
            questManager.OnQuestComplete -= Refresh;
        }
        timerPanel.SetActive(false);
        detailPanel.SetActive(false);
		orderList.Clear();
		base.OnClose();
	}

    private void Refresh(EntityBoard _entityBoard, QuestInfo _questInfo)
    {
        Close();
    }

    private void Refresh(EntityBoard _entityBoard)
    {
        Refresh(questList.Get(selected));
    }

    public void Refresh(QuestInfo questInfo)
    {
        // The selection is cleared before reloading; an index below zero makes the reload fall
        // back to CurrentOrder.
        selected = -1;
        var currentIndex = questList.IndexOf(questInfo);
        StartCoroutine(Load(currentIndex));
    }

    private void LoadAll()
    {
        isLoading = false;
        OnAllItemsLoad.Execute();
    }

	private IEnumerator Load (int currentIndex)
	{
        isLoading = true;
		orderList.Clear();
		for (var i = 0; i < questList.Length; i++)
		{
			var item = orderList.getElement(i) as UIOrderItem;
            item.Set(questList.Get(i));
            // Each item waits an equal share of AnimationTime, so a value of 0.5 over 5 quests
            // waits 0.1 seconds each; with no quests the loop never divides.
            yield return new WaitForSeconds(AnimationTime/questList.Length);
        }
        LoadAll();
        SelectOrder(currentIndex);
    }

    /// <summary>
    /// Picks the first quest with time zero or less that is ready, else the first with time zero or
    /// less, else 0. Times of 5, 0 and 0 with only the last quest ready give 2, or 1 if none is
    /// ready.
    /// </summary>
    private int CurrentOrder()
    {
        var firstFreeIndex = -1;
        for (var i = 0; i < questList.Length; i++)
        {
            var quest = questList[i];
            if (quest.time > 0) continue;
            if (firstFreeIndex == -1) firstFreeIndex = i;
            if (quest.ready) return i;
        }
        return firstFreeIndex >= 0 ? firstFreeIndex : 0;
    }

    private void SetAnimation(int index)
	{
		for (var i = 0; i < orderList.count; i++)
		{
			var order = orderList[i] as UIOrderItem;
			order.SetAnimation(i == index);
		}
	}

    public void SelectOrder(QuestInfo _quest)
    {
        SelectOrder(questList.IndexOf(_quest));
    }

	public void SelectOrder (int index)
	{
        if (index < 0) index = CurrentOrder();
        if (index == selected && !questList.IsInRange(index)) return;
        var currentQuest = questList.Get(index);
        // A missing quest returns before selected changes.
        if (currentQuest == null) return;
        selected = index;
        // A time of zero or less shows the details, matching the active look in UIOrderItem; a
        // later time shows the countdown.
        var orderActive = currentQuest.time <= 0;
        if (orderActive)
        {
            ShowDetail(currentQuest);
        }
        else
        {
            ShowTimer(currentQuest, index);
        }
        SetAnimation(index);
    }

    private void ShowDetail(QuestInfo currentQuest)
    {
        timerPanel.SetActive(false);
        detailPanel.SetActive(true);
        detailPanel.Init(currentQuest);
    }

    private void ShowTimer(QuestInfo currentQuest, int index)
    {
        timerPanel.SetActive(true);
        detailPanel.SetActive(false);
        timerPanel.Init(currentQuest, index);
    }
}
