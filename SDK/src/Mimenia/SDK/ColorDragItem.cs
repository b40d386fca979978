/*
 * Drag item that greys out its icon and shows a ruby mark when the player holds none of the item,
 * and looks active otherwise.
 */
namespace Mimenia.SDK
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ColorDragItem : DragItemPrefab
	{
        [SerializeField] private Image ruby;
        public override void Init(int id)
        {
            myId = id;
            image.sprite = ItemDatabase.instance[id].icon;
            Discolor(Player.Current.Items.ItemCount(id) != 0);
            ruby.enabled = Player.Current.Items.ItemCount(id) == 0;
        }

        public override void Init(int id, int count, int need, bool _showCount = true)
        {
            Active = true;
            // The look is set before the base Init, which leaves the material and background color
            // as they are.
            Discolor(Player.Current.Items.ItemCount(id) != 0);
            ruby.enabled = Player.Current.Items.ItemCount(id) == 0;
            base.Init(id, count, need, _showCount);
        }
    }
}
