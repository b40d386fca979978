using Mimenia.SDK.Items;
using UnityEngine.EventSystems;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A storage row: an item (Init(id, count)) or a stored building (Init(EntityData)). A press
	/// shows the hint; a click offers the row for sale, or, when storage was opened for a festival
	/// box, loads the item into that box.
	/// </summary>
	public class StorageItem : ClickableItemPrefab, IPointerClickHandler
	{
		private EntityData entity;

		public override void Init(int id, string count)
		{
			entity = null;
			isItem = true;
			base.Init(id, count);
		}

		public void Init(EntityData _entity)
		{
			entity = _entity;
			isItem = false;
			myId = _entity.id;
			showHint = true;
			image.sprite = _entity.icon;
			countText.color = UnityEngine.Color.white;
			countText.text = Player.Current.Entities.GetEntitiesInStorage(_entity.id).Count.ToString();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (entity != null)
			{
				UISaleItem.Instance.Init(entity);
				UISaleItem.Instance.Open();
			}
			else if (UINewStorage._numberBox >= 0)
			{
				UILoadGoods.Show(new Item(myId, Player.Current.Items.ItemCount(myId)), UINewStorage._numberBox, false);
			}
			else
			{
				UISaleItem.Instance.Init(new Item(myId, 0));
				UISaleItem.Instance.Open();
			}
		}
	}
}
