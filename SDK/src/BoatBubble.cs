/*
 * Displays the requested item's icon and an owned/needed count coloured GoodColor or BadColor. The
 * count refreshes whenever the player's inventory of that item changes. It listens to the global
 * items event only while enabled and only when the active player is the current one.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class BoatBubble : GUIItem
{
	public Text CountText;
	public Image ItemImage;
	public Animation MyAnimation;

	private bool _enough;
	public bool Active { set { this.gameObject.SetActive(value); } }
	private Item _myItem;



	public void Init(Item item)
	{
		if (!Player.Active.IsCurrent())
		{
			return;
		}
		this.Active = true;
		this._myItem = item;

		// Removing before adding keeps a single subscription even if OnEnable already subscribed
		// when Active was set.
		PlayerItems.ItemsUpdatedEventGlobal -= this.PlayerItemsOnItemsUpdatedEventGlobal;
		PlayerItems.ItemsUpdatedEventGlobal += this.PlayerItemsOnItemsUpdatedEventGlobal;

		this.Init();
	}

	private void Init()
	{
		this.ItemImage.sprite = this._myItem.Data.icon;

		int needed = this._myItem.Count;
		int inv = Player.Current.Items.ItemCount(this._myItem.id);
		// For example, needing 5 with 3 owned gives "3/5", BadColor and the stopped animation.
		this._enough = needed <= inv;
		this.CountText.color = this._enough ? GoodColor : BadColor;
		this.CountText.text = inv + "/" + needed;

		this.MyAnimation.Play(this._enough ? "ClickIcoAnim" : "ClickIcoStop");
	}

	private void PlayerItemsOnItemsUpdatedEventGlobal(Player player, int pId, int pCount)
	{
		// Unity's equality reports a destroyed component as null, so the handler unsubscribes
		// itself.
		if (this == null)
		{
			UnityEngine.Debug.LogError("Event called from destroyed object...");
			PlayerItems.ItemsUpdatedEventGlobal -= this.PlayerItemsOnItemsUpdatedEventGlobal;
			return;
		}

		if (this.gameObject.activeSelf && this._myItem.id == pId)
		{
			this.Init();
		}
	}

	private void OnEnable()
	{
		this.MyAnimation.Play(this._enough ? "ClickIcoAnim" : "ClickIcoStop");

		if (Player.Active.IsCurrent())
		{
			PlayerItems.ItemsUpdatedEventGlobal += this.PlayerItemsOnItemsUpdatedEventGlobal;
		}
	}

	private void OnDisable()
	{
		PlayerItems.ItemsUpdatedEventGlobal -= this.PlayerItemsOnItemsUpdatedEventGlobal;
	}
}
