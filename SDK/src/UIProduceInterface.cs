using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window of a tapped entity with a job queue: its recipes as tiles to drag onto the map. While a
/// tile is dragged, each frame the world object under the pointer (or the object an IDropTarget
/// there stands for, or one of its parents) goes to DragHandle; by default a drop on the entity
/// itself starts that recipe's job.
/// </summary>
public class UIProduceInterface : WindowBase
{
	[SerializeField]
	protected GroupLayoutPool RecieptItems;
	[SerializeField]
	protected GameObject recieptPanel;
	[SerializeField]
	private Button closeButton;

	protected EntityBase target { get; set; }
	protected ComponentJobQueueData targetJob;

	private bool dragging;
	private bool dragDone;
	private int dragRecipeId;
	private GameObject lastAccepted;

	protected GroupLayoutPool getRecieptItems
	{
		get { return RecieptItems; }
	}

	protected override void Awake()
	{
		base.Awake();
		closeButton.onClick.AddListener(Close);
	}

	public override bool Open(EntityBase _entity)
	{
		if (_entity == null)
		{
			return false;
		}
		target = _entity;
		targetJob = _entity.GetData<ComponentJobQueueData>();
		if (!Open())
		{
			target = null;
			targetJob = null;
			return false;
		}
		ShowRecipes();
		return true;
	}

	protected virtual void ShowRecipes()
	{
		RecieptItems.Clear();
		InitReciept(targetJob != null ? targetJob.Settings.RecipeList : new List<ItemCraftData>());
	}

	/// <summary>
	/// One tile per recipe, showing the held count of its product.
	/// </summary>
	protected virtual void InitReciept(List<ItemCraftData> _reciept)
	{
		var sprite = GetSawingIcon(target);
		for (int i = 0; i < _reciept.Count; i++)
		{
			var recipe = _reciept[i];
			var tile = RecieptItems.getElement(i, true, true).GetComponent<DragItemPrefab>();
			var icon = sprite ?? recipe.Item.Data.icon;
			var receipeItem = tile as ReceipeItem;
			if (receipeItem != null)
			{
				receipeItem.Init(icon, target, recipe, true, recipe.Item.id, true);
			}
			else
			{
				tile.Init(icon, target.EntityData.Category, Player.Current.Items.ItemCount(recipe.Item.id), recipe.Item.id, true);
			}
		}
	}

	/// <summary>
	/// Tiles on the list axis: across by default, down when _vertical.
	/// </summary>
	protected void SetAxis(bool _vertical)
	{
		var horizontal = RecieptItems.GetComponent<HorizontalLayoutGroup>();
		horizontal.enabled = !_vertical;
		var vertical = RecieptItems.GetComponent<VerticalLayoutGroup>();
		if (vertical == null && _vertical)
		{
			vertical = RecieptItems.gameObject.AddComponent<VerticalLayoutGroup>();
		}
		if (vertical != null)
		{
			vertical.enabled = _vertical;
		}
	}

	/// <summary>
	/// The tool image set on the entity's job queue, shown on its tiles instead of the product.
	/// </summary>
	protected Sprite GetSawingIcon(EntityBase _entity)
	{
		var jobs = _entity != null ? _entity.GetData<ComponentJobQueueData>() : null;
		return jobs != null ? jobs.Settings.CollectorImage : null;
	}

	public override void OnOpen()
	{
		UIEventManager.onReciepeDragStart += OnDragStart;
		UIEventManager.onReciepeDragEnd += OnDragEnd;
	}

	public override void OnClose()
	{
		UIEventManager.onReciepeDragStart -= OnDragStart;
		UIEventManager.onReciepeDragEnd -= OnDragEnd;
		dragging = false;
	}

	private void OnDragStart(int _reciepeId)
	{
		ReciepeDragStart(_reciepeId);
	}

	private void OnDragEnd()
	{
		ReciepeDragEnd();
	}

	protected virtual void ReciepeDragStart(int _reciepeId)
	{
		dragging = true;
		dragDone = false;
		dragRecipeId = _reciepeId;
		lastAccepted = null;
	}

	protected virtual void ReciepeDragEnd()
	{
		if (dragging)
		{
			HandlePointer();
		}
		dragging = false;
	}

	private void Update()
	{
		if (dragging)
		{
			HandlePointer();
		}
	}

	private void HandlePointer()
	{
		var camera = Camera.main;
		RaycastHit hit;
		if (dragDone || camera == null || !Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
		{
			return;
		}
		var hitObject = hit.collider.gameObject;
		var dropTarget = hitObject.GetComponent<IDropTarget>();
		if (dropTarget != null && dropTarget.GetTarget() != null)
		{
			hitObject = dropTarget.GetTarget();
		}
		for (var t = hitObject.transform; t != null && dragging; t = t.parent)
		{
			if (!DragHandle(t.gameObject, dragRecipeId))
			{
				continue;
			}
			if (dropTarget != null && lastAccepted != t.gameObject && dropTarget.GetAnimator() != null
				&& !string.IsNullOrEmpty(dropTarget.GetAnimatorDropTriggerName()))
			{
				dropTarget.GetAnimator().SetTrigger(dropTarget.GetAnimatorDropTriggerName());
			}
			lastAccepted = t.gameObject;
			break;
		}
	}

	/// <summary>
	/// A drop on the entity starts one job of the dragged item, once per drag: the product of a
	/// recipe, or the feed a wandering producer's tile shows (UIClickers).
	/// </summary>
	protected virtual bool DragHandle(GameObject _mouseObject, int _reciepeId)
	{
		var producer = target as EntityProducer;
		if (producer == null || targetJob == null || _mouseObject != target.ViewGameObject)
		{
			return false;
		}
		var item = ItemDatabase.instance[_reciepeId];
		if (item == null)
		{
			return false;
		}
		dragDone = true;
		return producer.StartJob(item);
	}
}
