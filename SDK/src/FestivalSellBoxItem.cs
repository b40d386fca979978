/*
 * Shows one item the festival offers for purchase, with its buy price and count, or a greyed-out
 * icon with a check mark once it is bought. _myItem is null in the bought state, so taps do
 * nothing there. A tap on an unbought item asks FestivalManager to buy it and switches the slot to
 * the bought look on success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK.Items;

public class FestivalSellBoxItem : GUIItem, IPointerClickHandler {
	
	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Text itemCountText;
	[SerializeField]
	private Image itemIcon;

	[SerializeField]
	private Image okIcon;

	private FestivalManager.ItemFlagged _myItem;

	public void ShowEmpty(Sprite itemSprite) {
		priceText.transform.parent.gameObject.SetActive(false);
		itemIcon.sprite = itemSprite;
		itemIcon.material = Materials.Get(MaterialType.Grayscale);
		okIcon.enabled = true;
		itemCountText.enabled = false;
		_myItem = null;
	}

	public void ShowItem(FestivalManager.ItemFlagged item) {
		if(item.IsBought) {
			ShowEmpty(item.Data.icon);
			return;
		}
		priceText.transform.parent.gameObject.SetActive(true);
		var money = FestivalManager.Instance.GetBuyPrice(item);
		priceText.text = money.Count.ToString();

		// Clearing the material undoes the grayscale that ShowEmpty set, in case the slot is
		// reused.
		itemIcon.material = null;
		itemIcon.sprite = item.Data.icon;
		okIcon.enabled = false;
		_myItem = item;
		itemCountText.enabled = true;
		itemCountText.text = "x" + item.Count;
	}


    public void OnPointerClick(PointerEventData eventData)
	{
		if(_myItem == null)
			return;
		if(FestivalManager.Instance.Buy(_myItem, false)) {
			// The icon is read before ShowEmpty sets _myItem to null.
			ShowEmpty(_myItem.Data.icon);
		} 

	}
}
