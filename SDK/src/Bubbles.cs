using UnityEngine;

// Quest bubble over an NPC's view: the icon of the quest's first item while the NPC waits for it to be handed in.
public class Bubbles : MonoBehaviour
{
	public SpriteRenderer Icon;

	private bool hidden;

	// until the view is shown again
	public static void HideAll(Transform _root, bool _animate)
	{
		foreach (var bubble in _root.GetComponentsInChildren<Bubbles>(true))
		{
			bubble.hidden = true;
			bubble.Icon.enabled = false;
		}
	}

	private void OnEnable()
	{
		hidden = false;
	}

	private void Update()
	{
		var view = GetComponentInParent<EntityView>();
		var npc = view != null ? view.Entity as EntityNPC : null;
		var show = !hidden && npc != null && npc.IsWaitingForQuest && npc.Quest.tasks.Count > 0;
		Icon.enabled = show;
		if (show) Icon.sprite = npc.Quest.tasks[0].Data.icon;
	}
}
