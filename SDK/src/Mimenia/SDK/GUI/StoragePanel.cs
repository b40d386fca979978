/*
 * Subscribes to item updates only while open. On any change it refreshes the bar from the player's
 * total item count and storage size.
 */
using Mimenia.SDK.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Small panel of the storage building: its fill, and buttons to open the storage or extend it.
	/// </summary>
	public class StoragePanel : WindowBase
	{
		[SerializeField]
		private StorageProgressBar progressBar;
		[SerializeField]
		private Button openButton;
		[SerializeField]
		private Button extendButton;

		protected override void Awake()
		{
			base.Awake();
			Settings = WindowSettings.NO_CLOSE_ON_OPEN | WindowSettings.INVISIBLE_BACK | WindowSettings.CLOSE_BY_OTHER_WINDOW;
			openButton.onClick.AddListener(() => UINewStorage.Show());
			extendButton.onClick.AddListener(UIExtendStorageInterface.Show);
		}

		public override void OnOpen()
		{
			// Paired with the removal in OnClose, so a closed panel stops refreshing.
			Player.Current.Items.ItemsUpdatedEvent += ItemsUpdated;
			Refresh();
		}

		public override void OnClose()
		{
			Player.Current.Items.ItemsUpdatedEvent -= ItemsUpdated;
		}

		private void ItemsUpdated(int _id, int _count)
		{
			// The arguments are ignored; any item change refreshes.
			Refresh();
		}

		private void Refresh()
		{
			progressBar.calcProgress(Player.Current.Items.totalCount(), Player.Current.Items.Size);
		}
	}
}
