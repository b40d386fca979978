using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.IAP;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// One bundle of the bank: icons, badge, amount and price; Buy starts the store purchase of the
	/// bundle's tag (the goods come only from the store's answer).
	/// </summary>
	public class BankItem : GUIItem
	{
		[SerializeField]
		private Image typeImage;
		[SerializeField]
		private Image itemImage;
		[SerializeField]
		private Image badgeImage;
		[SerializeField]
		private Text priceText;
		[SerializeField]
		private Text amountText;
		[SerializeField]
		private Button buyButton;

		public virtualGood Good { get; private set; }

		public void Init(int _index, virtualGood _good, Sprite _typeSprite, Sprite _itemSprite, Sprite _badge, string _price, int _amount)
		{
			index = _index;
			Good = _good;
			typeImage.sprite = _typeSprite;
			itemImage.sprite = _itemSprite;
			badgeImage.sprite = _badge;
			badgeImage.enabled = _good.showBanner != bankPromoIcons.NONE;
			priceText.text = _price;
			amountText.text = _amount.ToString();
			buyButton.interactable = _good.canPurchase;
			buyButton.onClick.RemoveAllListeners();
			buyButton.onClick.AddListener(Buy);
		}

		private void Buy()
		{
			if (Good != null && Good.canPurchase)
			{
				IAPWrapper.Purchase(Good.tag);
			}
		}
	}
}
