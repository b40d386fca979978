/*
 * Window showing the ship's remaining travel time, a progress slider, the current gem price to
 * speed it up and one reward icon per port request. A coroutine refreshes these every second and
 * closes the window once the arrival time is cleared. Paying the price speeds up the port and
 * closes the window.
 */
using System.Collections;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Item = Mimenia.SDK.Items.Item;

public class UISpeedUpShip : WindowBase
{
	[SerializeField]
	private Button closeButton = null;
	[SerializeField]
	private Button couseNowButton = null;
	[SerializeField]
	private Text titleText = null;
	[SerializeField]
	private Text descriptionText = null;
	[SerializeField]
	private Text timeText = null;
	[SerializeField]
	private Text speedUpPriceText = null;
	[SerializeField]
	protected GUIList rewardItems = null;
	[SerializeField]
	private MainSlider slider = null;
	private float max;

	private EntityPort port { get { return Player.Current.Entities.GetEntity<EntityPort>(); } }
	




	private IEnumerator UpdateTimer()
	{
		while (port.NextArriveTime > 0)
		{
			long delta = port.NextArriveTime - Clocks.time;
			timeText.text = Clocks.SecToTime(delta);
			// Progress is measured against the time left at opening: 600 s at open and 150 s left
			// gives 0.75.
			slider.value = (max - delta) / max;
			int price = GamePricing.SpeedUpPrice(port.NextArriveTime);
			speedUpPriceText.text = price.ToString();
			yield return new WaitForSeconds(1);
		}

		Close();
	}

	public override void OnOpen()
	{
		this.max = port.NextArriveTime - Clocks.time;

		StopCoroutine(UpdateTimer());
		StartCoroutine(UpdateTimer());

		// Listeners are added on every open and all removed in OnClose, so reopening does not
		// stack them.
		closeButton.onClick.AddListener(() => Close());
		couseNowButton.onClick.AddListener(() => Payment.Pay(new Item(Player.Current.Items.Gems.id, GamePricing.SpeedUpPrice(port.NextArriveTime)), CouseBoatNow, null, this.port.ViewGameObject, "SpeedUp"));

		int i = 0;
		rewardItems.Clear(0);
		foreach (var req in port.Requests)
		{
			ItemPrefab item = (ItemPrefab) rewardItems.getElement(i++);
			Item it = req.Rewards.ToList().Find(x => x.Category == ItemCategory.Tool);
			// Shows the first Tool reward if there is one, otherwise the first reward.
			Item target = it ?? req.Rewards[0];
			item.Init(target.id, target.Count.ToString());
		}
		base.OnOpen();
	}

	public override void OnClose()
	{
		this.closeButton.onClick.RemoveAllListeners();
		this.couseNowButton.onClick.RemoveAllListeners();
		base.OnClose();
	}
	
	private void CouseBoatNow()
	{
		this.port.SpeedUp();
		Close();
	}
}
