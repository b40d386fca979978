/*
 * A sell dialog for one stored item type or one entity type: the player picks a quantity with up
 * and down buttons and is paid in coins. Init picks the mode by setting one of selectedItem or
 * selectedEntity and clearing the other; Up, Down and SaleItem branch on whichever is set. Button
 * listeners are added on open and removed on close, and closing always reopens the storage window.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class UISaleItem : WindowBase {

	[SerializeField] Button saleButton;
	[SerializeField] Image itemImage;
	[SerializeField] Text itemForLoadText;
	[SerializeField] Text priceText;
	[SerializeField] Button upButton;
	[SerializeField] Button downButton;
	[SerializeField] Button closeButton;

	public static UISaleItem Instance;

	/// <summary>
	/// In item mode the Item's Count field holds the chosen quantity, not the stock; stock is read
	/// from Player.Current.Items on each press.
	/// </summary>
	Item selectedItem;
	EntityData selectedEntity;

	/// <summary>
	/// Chosen quantity in entity mode; priceItem below holds the per-entity coin price set by Init.
	/// </summary>
	int entityCount = 0;
	Item priceItem;

	protected override void Awake () {
		Instance = this;
		base.Awake ();
	}

	public override void OnOpen() { 
		saleButton.onClick.AddListener (SaleItem);
		upButton.onClick.AddListener (Up);
		downButton.onClick.AddListener (Down);
		closeButton.onClick.AddListener (() => {
			Close();
		});
	}
	public override void OnClose() { 
		saleButton.onClick.RemoveAllListeners ();
		upButton.onClick.RemoveAllListeners ();
		downButton.onClick.RemoveAllListeners ();
		closeButton.onClick.RemoveAllListeners ();
		// Because SaleItem ends with Close, the storage window also reopens after a sale.
		GUIManager.Instance.GetWindow<UINewStorage> ().Open ();
	}

	public void Init(Item item) {
		itemImage.sprite = item.Data.icon;
		double count = Player.Current.Items.ItemCount (item.id);
		// Starting quantity is half the stock rounded down, or 1 when the stock is exactly 1; e.g.
		// stock 7 shows 3/7 at 3 × BasicPrice, and stock 0 gives 0.
		double tCount = count == 1 ? 1 : System.Math.Truncate (count / 2);
		itemForLoadText.text = string.Format ("{0}/{1}", tCount, count);
		priceText.text = (tCount * item.Data.BasicPrice).ToString ();
		selectedEntity = null;
		selectedItem = item;
		// The quantity is written into the Item object passed in, which selectedItem now refers
		// to.
		selectedItem.Count = (int)tCount;
	}
	public void Init(EntityData entity) {
		itemImage.sprite = entity.icon;
		int count = Player.Current.Entities.GetEntitiesInStorage(entity.id).Count;
        double tCount = 1;
		itemForLoadText.text = string.Format ("{0}/{1}", tCount, count);
        Item price = entity.SellPrice();
        var coinID = Player.Current.Items.Coins.id;
   
		// Entities sell for 75% in coins: a non-coin price is first converted through its
		// BasicPrice, e.g. 4 units at BasicPrice 10 give (int)(40 × 0.75) = 30 coins, while a
		// 10-coin price gives 7.
		if (price.id != coinID)
        {
            priceItem = new Item(coinID, (int)((price.Count * price.Data.BasicPrice) * 0.75f));
        } else
        {
            priceItem = new Item(coinID, (int)(price.Count * 0.75f));
        }

        priceText.text = (tCount * priceItem.Count).ToString ();
		selectedItem = null;
		selectedEntity = entity;
		entityCount = 1;
	}

	void Up() {
		if (selectedItem != null) {
			// Up caps the quantity at the current stock and Down floors it at 1.
			if (selectedItem.Count < Player.Current.Items.ItemCount (selectedItem.id)) {
				selectedItem.Count++;
				itemForLoadText.text = string.Format ("{0}/{1}", selectedItem.Count, Player.Current.Items.ItemCount (selectedItem.id));
				priceText.text = (selectedItem.Count * selectedItem.Data.BasicPrice).ToString ();
			}
		} else if (selectedEntity != null) {
			// Entity stock is re-read on each press rather than cached.
			int count = Player.Current.Entities.GetEntitiesInStorage(selectedEntity.id).Count;
			if (entityCount < count) {
				entityCount++;
				itemForLoadText.text = string.Format ("{0}/{1}", entityCount, count);
				priceText.text = (entityCount * priceItem.Count).ToString ();
			}
		}
	}

	void Down() {
		if (selectedItem != null) {
			if (selectedItem.Count > 1) {
				selectedItem.Count--;
				itemForLoadText.text = string.Format ("{0}/{1}", selectedItem.Count, Player.Current.Items.ItemCount (selectedItem.id));
				priceText.text = (selectedItem.Count * selectedItem.Data.BasicPrice).ToString ();
			}
		} else if (selectedEntity != null) {
			int count = Player.Current.Entities.GetEntitiesInStorage(selectedEntity.id).Count;
			if (entityCount > 1) {
				entityCount--;
				itemForLoadText.text = string.Format ("{0}/{1}", entityCount, count);
				priceText.text = (entityCount * priceItem.Count).ToString ();
			}
		}
	}

	void SaleItem() {
		if (selectedItem != null) {
			Player.Current.Items.RemoveItem (selectedItem, gameObject, "storage sale");
			// Items pay the full quantity × BasicPrice shown in priceText, whereas entities pay
			// the 75% per-unit priceItem.
			Player.Current.Items.AddItem (Player.Current.Items.Coins.id, selectedItem.Count * selectedItem.Data.BasicPrice, gameObject, ProcessMethod.Visual);
		} else if (selectedEntity != null) {
			// One removal call per unit sold, entityCount times.
			for (int i = 0; i < entityCount; i++)
				Player.Current.Entities.RemoveEntityFromStorage (selectedEntity);
			Player.Current.Items.AddItem (Player.Current.Items.Coins.id, entityCount * priceItem.Count, gameObject, ProcessMethod.Visual);
		}
		Close ();
	}
}
