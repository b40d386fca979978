/*
 * Shows a production queue: the current job's icon, count and countdown, one cell per remaining
 * queue slot, and a buy cell for the next slot when that slot has a price. Init redraws everything
 * from the job data and keeps it in _jobData, so Refresh, SpeedUp and BuySlot can redraw after
 * changing it. While a current job exists, a coroutine calls SetTimer once per second to update
 * the countdown and the speed-up price. Open adds the speed-up listener and Close removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;

public class TaskPanel : MonoBehaviour 
{
    public Button SpeedUpButton;
    public Text titleText;
    public Image CurrentJobImage;
    public Text CurrentJobCountText;
    public Text TimerText;
    public Text EmptyText;
    public GUIList SlotItemsList;
    public Text boostPrice;

	private ComponentJobQueueData _jobData;
	private Coroutine timer;

	public void Refresh ()
	{
        if (_jobData != null) Init(_jobData);
	}

	public void Init (ComponentJobQueueData jobData)
	{
        SlotItemsList.Clear();
		_jobData = jobData;
        // The list shows one cell fewer than the queue has slots, so 3 queue slots give 2 cells.
        var jobSlots = jobData.GetQueueSlots() - 1;
        var currentJob = jobData.GetCurrentJob();
        if (currentJob != null)
		{
            SpeedUpButton.gameObject.SetActive(true);
            CurrentJobImage.enabled = true;
            EmptyText.enabled = false;
			CurrentJobImage.sprite = ItemDatabase.instance[currentJob.ID].icon;
            var currentJobCount = currentJob.Count;
            // A single item shows no count label; 2 or more shows "x2" and so on.
            if (currentJobCount > 1)
            {
                CurrentJobCountText.enabled = true;
                CurrentJobCountText.text = "x" + currentJobCount;
            }
            else
            {
                CurrentJobCountText.enabled = false;
            }
			var i = 0;
            // Copying the jobs into a Queue lets the head job be dropped, so the cells start with
            // the job after it. GetJobs must hold at least one job here, because Dequeue throws on
            // an empty Queue.
            var jobs = new Queue<EntityJob>(jobData.GetJobs());
            var firstItem = jobs.Dequeue();
            foreach (var job in jobs)
            {
                var curItem = (TaskItem) SlotItemsList.getElement(i);
                curItem.Init(job.AsItem.icon);
                i++;
            }
            // Cells after the queued jobs, up to jobSlots, are shown empty; with 2 cells and 1
            // queued job, cell 1 is blanked.
            if (i < jobSlots)
            {
                for (; i < jobSlots; i++)
                {
                    var curItem = (TaskItem)SlotItemsList.getElement(i);
                    curItem.Init(null);
                }
            }

            // Unity cannot start a coroutine on an inactive GameObject, so the timer starts only
            // while the panel is shown. Either way, the earlier timer handle is passed to
            // StopCoroutine first.
            if (gameObject.activeInHierarchy && _jobData != null)
            {
                this.StopCoroutine(ref timer);
                timer = StartCoroutine(UpdateTimer());
            }
            else
            {
                this.StopCoroutine(ref timer);
            }
		}
		else
		{
            SpeedUpButton.gameObject.SetActive(false);
            CurrentJobImage.enabled = false;
            EmptyText.enabled = true;
            CurrentJobCountText.enabled = false;
			TimerText.enabled = false;
			for (var i = 0; i < jobSlots; i++)
			{
                var curItem = (TaskItem)SlotItemsList.getElement(i);
                curItem.Init(null);
			}
		}
        titleText.text = jobData.Entity.EntityData.name.Localize();
        // jobSlots + 2 equals GetQueueSlots() + 1, the same slot that InitSlotUp prices, so a
        // positive price means another slot can be bought.
        var isUpSlot = _jobData.SlotPrice(jobSlots + 2) > 0;
        if (isUpSlot)
        {
            InitSlotUp();
        }
	}

	void SpeedUp()
	{
        Payment.Pay(
            new Item(Player.Current.Items.Gems.id, GamePricing.SpeedUpPrice(_jobData.GetCurrentJob())),
            () =>
            {
                _jobData.DoCurrentJob();
                Refresh();  
            }
        );
	}

	private void BuySlot()
    {
        // A false result opens the gem bank instead of redrawing.
        if (_jobData.SlotPurchase())
        {
            Refresh();
        }
        else
        {
            UIBank.ShowGem("buy_slots");
        }
	}

	private void InitSlotUp()
	{
        // The slot to buy follows the list's GetQueueSlots() - 1 slots, so with 3 slots it lands at
        // index 2.
        var nextIndex = _jobData.GetQueueSlots() + 1;
		var price = _jobData.SlotPrice(nextIndex);
        var curItem = (TaskItem)SlotItemsList.getElement(nextIndex - 2);
        curItem.Init(BuySlot, price);
	}

	private void SetTimer()
	{
		// Needs a current job; UpdateTimer is only started from the branch of Init where one
		// exists.
		var timer = _jobData.GetCurrentJob().Timer;
		if (timer > 0f)
		{
            TimerText.text = Clocks.SecToTime(timer);
		}
		else
		{
            TimerText.enabled = false;
		}
        var priceToSpeedUp = GamePricing.SpeedUpPrice(_jobData.GetCurrentJob());
        boostPrice.text = priceToSpeedUp.ToString();
    }

	IEnumerator UpdateTimer()
	{
		var sec = new WaitForSeconds(1f);
		// SetTimer may hide the text for a zero timer, so the text is enabled again once before
		// the loop; the countdown is hidden when the job is gone.
		SetTimer();
		TimerText.enabled = true;
		while (_jobData.GetCurrentJob() != null)
		{
			SetTimer();
			yield return sec;
		}
		TimerText.enabled = false;
	}

    public void Open()
    {
        SpeedUpButton.onClick.AddListener(SpeedUp);
        gameObject.SetActive(true);
    }
    public void Close()
    {
        SpeedUpButton.onClick.RemoveAllListeners();
        gameObject.SetActive(false);
    }
}
