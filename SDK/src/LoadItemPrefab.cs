/*
 * Shows one item that a quest task asks the player to hand over. The slot moves through three
 * looks: a buy button with a gem price while the player lacks enough, a load button once the task
 * is marked loaded, and a check mark once it is done. Buying pays for the shortage and marks the
 * task loaded, loading pays the items and marks the task done, and both then call the caller's
 * refresh action.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Craft;
using UnityEngine.EventSystems;
using Mimenia.SDK.Items;
using Mimenia.SDK.Items.Incoming;
using System;
using System.Collections.Generic;
using Mimenia.SDK;


public class LoadItemPrefab : BuyItemPrefab {

	[SerializeField]
	protected Button loadItemButton;

	private OtherQuestTask myQuest;

	/// <summary>
	/// True shows the check mark and hides the load button, and false does the reverse. The buy
	/// button is hidden either way, and only the shortage branch of CheckEnough turns it back on.
	/// </summary>
	public virtual bool LoadedItem {
		set {
			loadItemButton.gameObject.SetActive(!value);
			okImage.enabled = value;
			buyItemButton.gameObject.SetActive(false);
		}
	}

	protected override void CheckEnough() {	
		// Outside the active state the full amount counts as delivered, and only the done state
		// shows the check mark.
		if(myQuest.State != OtherQuestState.active) {
			countText.color = GoodColor;
			countText.text = myItem.Count + "/" + myItem.Count;
			LoadedItem = myQuest.State == OtherQuestState.done;
			return;
		}
		int count = myItem.Count;
		var owned = Mimenia.SDK.Player.Current.Items.ItemCount(myItem.id);

		// Enough stock moves the task to loaded and runs the check again. The recursion ends in
		// the first branch only once SetTaskLoad leaves the quest in a state other than active.
		if(count <= owned) {
			myQuest.Quest.SetTaskLoad(myQuest);
			CheckEnough();
			return;
		}

		buyItemButton.gameObject.SetActive(true);
		loadItemButton.gameObject.SetActive(false);
		okImage.enabled = false;
		countText.color = BadColor;
		// Here the text is owned/count, and gems are priced only for the missing part: needing 10
		// with 4 owned shows "4/10" and prices 6 items.
		countText.text = owned + "/" + count;
		gemPrice = Payment.GetHardPrice(new Item(myItem.id, count - owned));
		price.text = gemPrice.ToString();
	}

	protected virtual void LoadItemClick() {
		myQuest.Quest.SetTaskDone(myQuest);
	}

	protected virtual void BuyItemClick() {
		myQuest.Quest.SetTaskLoad(myQuest);
	}

	public virtual void Init(OtherQuestTask quest, Action refresh) {
		myQuest = quest;
		myItem = quest.Item;
		image.sprite = quest.Item.Data.icon;

		CheckEnough();

		// Clearing first keeps listeners from piling up when the same prefab is initialised again.
		buyItemButton.onClick.RemoveAllListeners();
		loadItemButton.onClick.RemoveAllListeners();

		buyItemButton.onClick.AddListener(delegate { 
			var priceList = new List<Item>() { 
				myItem
			};
			Payment.PurchaseShortage(priceList, delegate { 
				BuyItemClick();
				refresh?.Invoke();
			}, null, null, "Quest: " + quest.Item.name);
		
		});

		loadItemButton.onClick.AddListener(delegate { 
			Payment.Pay(myItem, delegate { 
				LoadItemClick();
				refresh?.Invoke();
			}, null, null, "Payment.Pay");
		});
	}
}
