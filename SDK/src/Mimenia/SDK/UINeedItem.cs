using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine.UI;

namespace Mimenia.SDK
{
	/// <summary>
	/// Window listing items the player needs, each as required/owned; OK and close both close it.
	/// Shown through Show, OK runs the accept handler and any other close the cancel handler.
	/// </summary>
	public class UINeedItem : WindowBase
	{
		[UnityEngine.SerializeField]
		protected GUIList itemsList;
		[UnityEngine.SerializeField]
		protected Button okButton;
		[UnityEngine.SerializeField]
		protected Button closeButton;

		protected override void Awake()
		{
			base.Awake();
			okButton.onClick.AddListener(Close);
			closeButton.onClick.AddListener(Close);
		}

		private Payment.EventHandler pendingCancel;

		public void Show(IList<Item> items, Payment.EventHandler onOk, Payment.EventHandler onCancel)
		{
			okButton.onClick.RemoveAllListeners();
			closeButton.onClick.RemoveAllListeners();
			okButton.onClick.AddListener(() =>
			{
				pendingCancel = null;
				Close();
				if (onOk != null)
				{
					onOk();
				}
			});
			closeButton.onClick.AddListener(Close);
			SetItems(items);
			if (IsOpened)
			{
				pendingCancel = onCancel;
			}
			else if (onCancel != null)
			{
				onCancel();
			}
		}

		public virtual void SetItems(IList<Item> items)
		{
			if (!IsOpened)
			{
				Open();
			}
			itemsList.Clear();
			for (int i = 0; i < items.Count; i++)
			{
				(itemsList.getElement(i) as ItemPrefab).Init(items[i]);
			}
		}

		public override void OnClose()
		{
			itemsList.Clear();
			var cancel = pendingCancel;
			pendingCancel = null;
			if (cancel != null)
			{
				cancel();
			}
		}
	}
}
