using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Hint over the other windows for an item (icon, name, description, held count) or a
	/// building (icon, name, description, count in the city). A click, or another window opening,
	/// closes it.
	/// </summary>
	public class UIItemHInt : WindowBase, IPointerClickHandler
	{
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private Text descriptionText;
		[SerializeField]
		private Text countText;

		protected override void Awake()
		{
			base.Awake();
			Settings = WindowSettings.NO_CLOSE_ON_OPEN | WindowSettings.INVISIBLE_BACK | WindowSettings.CLOSE_BY_OTHER_WINDOW;
		}

		public void Init(Item _item)
		{
			var data = ItemDatabase.instance[_item.id];
			if (data == null)
			{
				return;
			}
			icon.sprite = data.icon;
			Show(data.name, Player.Current.Items.ItemCount(_item.id));
		}

		public void Init(EntityData _entity)
		{
			if (_entity == null)
			{
				return;
			}
			icon.sprite = _entity.icon;
			Show(_entity.name, Player.Current.Entities.GetEntities(_entity).Count);
		}

		private void Show(string _name, int _count)
		{
			titleText.text = _name.CapitalLocalize();
			descriptionText.text = (_name + "_info").Localize();
			countText.text = _count.ToString();
			Open();
			transform.SetAsLastSibling();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			Close();
		}
	}
}
