/*
 * Shows one item's icon and held count: OnEnable subscribes to the current player's item updates
 * and fills both, OnDisable unsubscribes, and ItemsUpdated rereads the count only when the changed
 * id is this item's.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Shows the icon and the held count of one item, kept up to date while enabled.
	/// </summary>
	public class ResourceIndicator : MonoBehaviour
	{
		[Id(typeof(ItemDatabase))]
		[SerializeField]
		private int itemId;
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Text countText;

		private void OnEnable()
		{
			// With no current player nothing is subscribed or drawn.
			if (Player.Current == null)
			{
				return;
			}
			Player.Current.Items.ItemsUpdatedEvent += ItemsUpdated;
			var data = ItemDatabase.instance[itemId];
			// An id missing from the database keeps the present sprite.
			icon.sprite = data != null ? data.icon : icon.sprite;
			countText.text = Player.Current.Items.ItemCount(itemId).ToString();
		}

		private void OnDisable()
		{
			if (Player.Current != null)
			{
				Player.Current.Items.ItemsUpdatedEvent -= ItemsUpdated;
			}
		}

		private void ItemsUpdated(int _id, int _count)
		{
			if (_id == itemId)
			{
				// The count is read back from the player, not taken from the event's value.
				countText.text = Player.Current.Items.ItemCount(itemId).ToString();
			}
		}
	}
}
