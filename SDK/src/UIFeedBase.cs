using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// Window for feeding or working map objects by dragging a tile over them: each target takes the
/// drag once per opening (unless the subclass handles it every frame); the tiles come from
/// SetUIInfo and the panel hides while the drag works.
/// </summary>
public abstract class UIFeedBase : UIProduceInterface
{
	protected EntityBase[] targets;

	private readonly HashSet<EntityBase> collected = new HashSet<EntityBase>();

	public override bool Open(EntityBase _entity)
	{
		if (_entity == null)
		{
			return false;
		}
		SetTargets(_entity);
		if (targets == null || targets.Length == 0)
		{
			return false;
		}
		collected.Clear();
		return base.Open(_entity);
	}

	protected virtual void SetTargets(EntityBase _entity)
	{
		targets = new[] { _entity };
	}

	protected virtual void SetUIInfo(ref FeedUIResult _info)
	{
		_info.Receipes = targetJob != null ? targetJob.Settings.RecipeList : null;
	}

	protected override void ShowRecipes()
	{
		var info = new FeedUIResult();
		SetUIInfo(ref info);
		RecieptItems.Clear();
		if (info.Receipes != null)
		{
			InitReciept(info.Receipes);
		}
		else
		{
			// A single tool tile that drags nothing but the tool itself.
			RecieptItems.getElement(0, true, true).GetComponent<Mimenia.SDK.DragItemPrefab>()
				.Init(info.HarvestSprite, target.EntityData.Category, false, true, -1, false);
		}
	}

	protected bool IsInCollectedItem(EntityBase _entity)
	{
		return collected.Contains(_entity);
	}

	protected void AddInCollectedItem(EntityBase _entity)
	{
		collected.Add(_entity);
	}

	/// <summary>
	/// Hides the panel and the tiles, except the one being dragged.
	/// </summary>
	protected void HidePanelAndItems()
	{
		recieptPanel.SetActive(false);
		for (int i = 0; i < RecieptItems.Count; i++)
		{
			var tile = RecieptItems[i].GetComponent<Mimenia.SDK.DragItemPrefab>();
			if (tile == null || !tile.isDragged)
			{
				RecieptItems[i].SetActive(false);
			}
		}
	}

	protected void ShowPanel()
	{
		recieptPanel.SetActive(true);
		for (int i = 0; i < RecieptItems.Count; i++)
		{
			RecieptItems[i].SetActive(true);
		}
	}
}
