/*
 * Drives one festival box slot that shows one of three states: empty, a stored item with its sell
 * price and count, or a coin reward whose price is derived from the item's base value. The Show
 * methods set which widgets are visible and keep the displayed item in _myItem. The click handler
 * reads _myItem to choose between opening storage, collecting coins or opening the goods loader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK.Items;

public class FestivalBoxItem : GUIItem, IPointerClickHandler {
	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Text emptyText;

	[SerializeField]
	private Text itemCountText;
	[SerializeField]
	private Image itemIcon;

	[SerializeField]
	private Item _myItem;

	public void ShowEmpty() {
		// Hiding the text's parent removes the whole price panel, not just the number.
		priceText.transform.parent.gameObject.SetActive(false);
		emptyText.enabled = true;
		itemIcon.enabled = false;
		itemCountText.enabled = false;
		_myItem = null;
	}

	public void ShowItem(Item item) {
		priceText.transform.parent.gameObject.SetActive(true);
		var money = FestivalManager.Instance.GetSellPrice(item);
		priceText.text = money.Count.ToString();
		emptyText.enabled = false;
		itemIcon.enabled = true;
		itemIcon.sprite = item.Data.icon;
		itemCountText.enabled = true;
		itemCountText.text = "x" + item.Count;
		_myItem = item;
	}

	public void ShowCoin(Item item) {
		priceText.transform.parent.gameObject.SetActive(true);
		// Ninety percent of the total base value, rounded, but never below the item count or 1.
		// For example, base price 2 and count 5 gives 9, while base price 0 and count 4 gives 4.
		var price = Mathf.Max(1, Mathf.RoundToInt(item.Data.BasicPrice * 0.9f * item.Count), item.Count);
		priceText.text = price.ToString();

		emptyText.enabled = false;
		itemIcon.enabled = true;
		itemIcon.sprite = item.Data.icon;
		itemCountText.enabled = false;
		_myItem = item;
	}


    public void OnPointerClick(PointerEventData eventData)
	{
		if(_myItem == null)
			UINewStorage.Show(index);
		else if(_myItem.id == Mimenia.SDK.Player.Current.Items.Coins.id) {
			FestivalManager.Instance.GetReward(_myItem);
			ShowEmpty();
		} else {
			UILoadGoods.Show(_myItem, index, true);
		}
	}
}
