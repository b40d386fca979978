using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;

public partial class UIMobsInterface
{
	/// <summary>
	/// Sets the needs the sale pays and shows each as a draggable "held/needed" tile; the tiles are
	/// frozen when the quest cannot be handed in yet. All is filled before the first frame passes.
	/// </summary>
	private IEnumerator InitTask(List<QuestTask> tasks, bool active)
	{
		_needs = new List<Item>();
		taskItems.Clear();
		for (int i = 0; i < tasks.Count; i++)
		{
			var task = tasks[i];
			_needs.Add(new Item(task.itemID, task.itemCount));
			var tile = taskItems.getElement(i, true, true).GetComponent<DragItemPrefab>();
			var data = ItemDatabase.instance[task.itemID];
			tile.Init(data != null ? data.icon : null, EntityCategory.None, task.itemCount,
				Mimenia.SDK.Player.Current.Items.ItemCount(task.itemID), task.itemID, true);
			tile.SetActive(active);
			tile.Draggable = active;
		}
		yield break;
	}
}
