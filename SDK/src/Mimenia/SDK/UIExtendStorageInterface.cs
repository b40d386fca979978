/*
 * Opens through the GUI manager and fills the window from the current player's storage; Extend
 * hands the gem cost to Payment.Pay.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK
{
	/// <summary>
	/// Storage-upgrade prompt: shows the fill and what the next upgrade gives; Extend pays its gem
	/// price through Payment and then raises the capacity.
	/// </summary>
	public class UIExtendStorageInterface : WindowBase
	{
		[SerializeField]
		private Button extendButton;
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private Text sizeText;
		[SerializeField]
		private Text priceText;
		[SerializeField]
		private StorageProgressBar progressBar;
		/// <summary>
		/// Capacity added per upgrade; with Size 100 the window reads 100 &gt; 150.
		/// </summary>
		[SerializeField]
		private int extendStep = 50;
		[SerializeField]
		private int extendPrice = 25;

		public static void Show()
		{
			GUIManager.Instance.GetWindow<UIExtendStorageInterface>().Open();
		}

		protected override void Awake()
		{
			base.Awake();
			extendButton.onClick.AddListener(Extend);
			closeButton.onClick.AddListener(Close);
		}

		public override void OnOpen()
		{
			var items = Player.Current.Items;
			progressBar.calcProgress(items.totalCount(), items.Size);
			sizeText.text = items.Size + " > " + (items.Size + extendStep);
			priceText.text = extendPrice.ToString();
		}

		private void Extend()
		{
			Payment.Pay(new Item(Player.Current.Items.Gems.id, extendPrice), () =>
			{
				// Runs only inside the callback passed to Payment.Pay; nothing changes before it
				// is called.
				Player.Current.Items.Size += extendStep;
				Close();
			}, null, gameObject, "ExtendStorage");
		}
	}
}
