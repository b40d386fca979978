/*
 * Shows a status icon for each quest slot on a desk. The status comes from the current player's
 * task manager component, selected by ManagerType. Icons are redrawn when the manager reports an
 * update and whenever that player's items change.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using UnityEngine;

using Debug = Mimenia.SDK.Debug;

public class DeskController : MonoBehaviour
{
	[TypeSerialisedFilter(typeof(TaskManagerBasic), false)]
	public TypeSerialized ManagerType;

	public Sprite IconActive;
	public Sprite IconReady;
	public Sprite IconComplete;

	public SpriteRenderer[] Icons;

	private TaskManagerBasic QuestManager;



	private void Refresh()
	{
		for (int i = 0; i < this.Icons.Length; i++)
		{
			QuestInfo info = this.QuestManager.ActiveQuests.Get(i);

			// A slot with no quest, no tasks, another state or an unavailable manager gets no
			// sprite.
			if (this.QuestManager.IsAvailable && info != null && (info.state == QuestState.Active || info.state == QuestState.Complete) && info.tasks.Count > 0)
			{
				if (info.state == QuestState.Complete)
				{
					this.Icons[i].sprite = this.IconComplete;
				}
				else
				{
					this.Icons[i].sprite = info.ready ? this.IconReady : this.IconActive;
				}
			}
			else
			{
				this.Icons[i].sprite = null;
			}
		}
	}




	private void OnEnable()
	{
		this.QuestManager = (TaskManagerBasic) Player.Current.GetComponent(ManagerType);
		this.QuestManager.OnUpdate += this.Refresh;
		this.QuestManager.Player.Items.ItemsUpdatedEvent += this.OnItems;

		this.Refresh();
	}

	private void OnDisable()
	{
		// Unsubscribes from the same manager instance that OnEnable captured.
		this.QuestManager.OnUpdate -= this.Refresh;
		this.QuestManager.Player.Items.ItemsUpdatedEvent -= this.OnItems;
	}

	private void OnItems(int _pId, int _pCount)
	{
		this.Refresh();
	}
}
