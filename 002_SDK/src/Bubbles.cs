using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// Quest bubble over an NPC's view: shows the icon of the first item of the NPC's quest while it
/// waits for the quest to be handed in.
/// </summary>
public class Bubbles : MonoBehaviour
{
	public SpriteRenderer Icon;
	public GameObject Bubble;

	private bool hidden;

	/// <summary>Hides every bubble under _root until its NPC waits again.</summary>
	public static void HideAll(Transform _root, bool _animate)
	{
		if (_root == null) return;
		foreach (var bubble in _root.GetComponentsInChildren<Bubbles>(true)) bubble.Hide();
	}

	public void Hide()
	{
		hidden = true;
		Show(null);
	}

	private void OnEnable()
	{
		hidden = false;
	}

	private void Update()
	{
		var view = GetComponentInParent<EntityView>();
		var npc = view != null ? view.Entity as EntityNPC : null;
		var waiting = !hidden && npc != null && npc.IsWaitingForQuest && npc.Quest.tasks.Count > 0;
		Show(waiting ? npc.Quest.tasks[0].Data.icon : null);
	}

	private void Show(Sprite _icon)
	{
		var root = Bubble != null ? Bubble : gameObject;
		if (Icon != null) Icon.sprite = _icon;
		if (root != gameObject) root.SetActive(_icon != null);
		else if (Icon != null) Icon.enabled = _icon != null;
	}
}
