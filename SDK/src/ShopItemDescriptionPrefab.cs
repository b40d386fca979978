/*
 * Fills one line of a shop item's description with an icon and a short text. The overload chooses
 * the format: a signed change, a plain number, free text, a people count with the max label, or a
 * percentage bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Craft;
using UnityEngine.EventSystems;
using Mimenia.SDK.Items;

public class ShopItemDescriptionPrefab : ItemPrefab {

	[SerializeField]
	protected Text maxText;

	public void Init(Sprite sprite, int count, bool up) {
		image.enabled = true;
		
		image.sprite = sprite;
		// For a count of 5, up true gives "+5" and up false gives "-5".
		countText.text = up ? "+" + count : "-" + count;
		maxText.enabled = false;
		
	}

	public void Init(Sprite sprite, int count) {
		image.enabled = true;

		image.sprite = sprite;
		countText.text = count.ToString();
		maxText.enabled = false;

	}

	public void Init(Sprite sprite, string text) {
		image.enabled = true;

		image.sprite = sprite;
		countText.text = text;
		maxText.enabled = false;

	}

	public void Init(string text) {
		// Hides the icon, while maxText keeps whatever visibility an earlier Init gave it.
		image.enabled = false;
		countText.text = text;
	}

	/// <summary>
	/// Passing noPlus as true shows the bare number, and false adds a leading "+".
	/// </summary>
	public void Init(int count, bool noPlus = false) {
		image.enabled = true;
		image.sprite = ShopWindow.GetPriceSprite(SpritesEnum.People);
		maxText.enabled = true;
		countText.text = noPlus ? count.ToString() : "+" + count;
	}

	internal void Init(Icons icon, int bonus) {
		image.enabled = true;
		image.sprite = icon.GetSprite();
		// A bonus of 15 shows "+15%".
		countText.text = "+" + bonus + "%";
		maxText.enabled = false;
	}
}
