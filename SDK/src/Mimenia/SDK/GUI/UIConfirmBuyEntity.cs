using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Buying a building from the shop: a construction site appears on a free spot near where the
	/// camera looks, and this bar asks to confirm it (paying its price through Payment when the
	/// money is taken) or to cancel it, which removes the site.
	/// </summary>
	public class UIConfirmBuyEntity : MenuBase
	{
		public static UIConfirmBuyEntity instance;

		[SerializeField]
		private Button confirmButton;
		[SerializeField]
		private Button cancelButton;
		[SerializeField]
		private Text priceText;

		private EntityBuilder builder;
		private EntityData data;
		private bool takeMoney;

		private void Awake()
		{
			instance = this;
			confirmButton.onClick.AddListener(Confirm);
			cancelButton.onClick.AddListener(Cancel);
		}

		public void StartBuy(EntityData _data, bool _takeMoney)
		{
			Cancel();
			data = _data;
			takeMoney = _takeMoney;
			var near = GameCamera.instance != null ? GameCamera.instance.LookAt : Vector3.zero;
			var place = Map.instance != null ? Map.instance.FindFreePlace(_data, near) : near;
			builder = EntityBuilder.CreateStatic(_data, place);
			if (builder == null)
			{
				return;
			}
			builder.IsTemporary = true;
			var price = _data.Price();
			priceText.text = _takeMoney && price != null ? price.Count.ToString() : "0";
			Show();
		}

		private void Confirm()
		{
			var site = builder;
			if (site == null)
			{
				return;
			}
			var price = data.Price();
			if (takeMoney && price != null && price.Count > 0)
			{
				Payment.Pay(price, () => Place(site), null, gameObject, "build");
			}
			else
			{
				Place(site);
			}
		}

		private void Place(EntityBuilder _site)
		{
			if (builder != _site)
			{
				return;
			}
			builder = null;
			Hide();
			_site.Confirm();
		}

		private void Cancel()
		{
			if (builder != null)
			{
				builder.Destroy();
				builder = null;
			}
			if (gameObject.activeSelf)
			{
				Hide();
			}
		}
	}
}
