/*
 * Base icon-and-count widget for items, with overloads that fill the icon from the item database
 * and either show a requirement against the player's stock or a text supplied by the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Craft;
using UnityEngine.EventSystems;
using Mimenia.SDK.Items;

public class ItemPrefab : GUIItem {

	[SerializeField]
	protected Text countText;
	[SerializeField]
	protected Image image;

	public virtual void Init(Item component) {
		
		image.sprite = ItemDatabase.instance[component.id].icon;
		var count = component.Count;
		var owned = Mimenia.SDK.Player.Current.Items.ItemCount(component.id);
		// The text reads required/owned. Needing 3 with 5 owned shows "3/5" in GoodColor, and
		// needing 3 with 2 owned shows "3/2" in BadColor.
		if(owned >= count)
			countText.color = GoodColor;
		else
			countText.color = BadColor;
		countText.text = count + "/" + owned;
	}

	public virtual void Init(int id, string count) {
		var item = ItemDatabase.instance[id];
		// A missing database entry leaves the image without a sprite.
		image.sprite = item != null ? item.icon : null;
		countText.color = Color.white;
		countText.text = count;

	}

	public virtual void Init(int id) {

		image.sprite = ItemDatabase.instance[id].icon;
		
	}
	public void SetImage(Sprite _sprite) {
		image.sprite = _sprite;
	}
}
