/*
 * Draggable recipe entry for a business building's production list. It adds a lock icon for
 * inactive entries, a sowing animation while dragging, and a recipe hint for some building
 * categories. Init must run before dragging or hinting, since it stores the recipe, the entity and
 * the showCount flag that those steps read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Craft;
using Mimenia.SDK.Items;
using Mimenia.SDK;

public class ReceipeItem : DragItemPrefab {

	protected EntityBusiness entity;

	public Mimenia.SDK.ItemCraftData receipeCraftData;

	[SerializeField]
	protected Image lockImage;

	[SerializeField]
	protected Animation sowItemAnim;

	/// <summary>
	/// The lock is visible exactly when the entry is inactive.
	/// </summary>
	protected override void Discolor(bool _isActive) {
		lockImage.enabled = !_isActive;	
		base.Discolor(_isActive);
	}

	/// <summary>
	/// Runs after the base step so the lock icon ends up with no world rotation, whatever that step
	/// did.
	/// </summary>
	protected override void SetStartPosition() {
		base.SetStartPosition();
		lockImage.transform.rotation = Quaternion.identity;
	}

	public void Init(Sprite basket, EntityBase _entity, Mimenia.SDK.ItemCraftData receipe, bool _active = true, int itemId = -1, bool _showHint = false) {
		// Resets the sowing animation in case the prefab is reused after a drag.
		sowItemAnim.CrossFade("Stop", 0);
		showHint = _showHint;
		// The cast yields null for entities that are not EntityBusiness, but the category checks
		// below read _entity directly.
		entity = _entity as EntityBusiness;

		receipeCraftData = receipe;
		
		// Counts are shown only for active Garbage, Farm and Clicker entries, and the same flag
		// gates the sowing animation in OnBeginDrag.
		showCount = (_entity.EntityData.Category == EntityCategory.Garbage ||
					 _entity.EntityData.Category == EntityCategory.Farm ||
					_entity.EntityData.Category == EntityCategory.Clicker) && _active;

		base.Init(basket, _entity.EntityData.Category, showCount, _active, itemId, showHint);
		countText.color = Color.white;
	}

	protected override void ShowHint() {
		if(showHint) {
			// Factory, Farm and uncategorised entries get the recipe hint. Any other category, or
			// an entry with hints turned off, falls back to the base hint.
			if(category == EntityCategory.Factory || category == EntityCategory.Farm || category == EntityCategory.None) {
				GUIManager.Instance.GetWindow<UIReceipeHint>().Init(receipeCraftData);
				return;
			}
		} 
		base.ShowHint();
	}
	protected override void HideHint() {
		// Both hint windows are closed because ShowHint may have opened either one.
		GUIManager.Instance.GetWindow<UIReceipeHint>().Close();
		GUIManager.Instance.GetWindow<UIItemHInt>().Close();
	}

	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		if(Active && showCount && Draggable) {

			ActiveBG(false);
			sowItemAnim.CrossFade("Play", 0);
		}

		base.OnBeginDrag(eventData);
	}
	
	public override void OnEndDrag(PointerEventData eventData)
	{
        // Inactive or non-draggable entries skip the base end-of-drag handling entirely.
        if(Active && Draggable) {
            if(receipeCraftData != null) {
                
            }
			base.OnEndDrag(eventData);
		}
	}
}
