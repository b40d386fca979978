/*
 * Lets an item icon be dragged across the main canvas and snapped back into its slot on release,
 * with UI events raised at drag start and end. A pointer press shows the hint, enlarges the icon
 * and caches the main interface's canvas. OnBeginDrag then lifts the icon image onto the slot's
 * parent, OnDrag moves it under the pointer, and OnEndDrag returns it through RecipeDragEnd.
 * Dragging needs both Active and Draggable. Several Init overloads set the icon, category, count
 * text and an optional per-frame drag callback.
 */
using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mimenia.SDK
{
    public class DragItemPrefab : ClickableItemPrefab, IDragHandler, IEndDragHandler, IBeginDragHandler
    {
        [SerializeField]
        private Image bg;
        [SerializeField]
        protected Transform myTransform;
        [SerializeField]
        protected Text needLevelText;

        protected bool showCount;
        protected EntityCategory category;

        public bool Draggable = true;

        public bool isDragged;

        protected Canvas myCanvas;

        /// <summary>
        /// False for locked entries; it blocks dragging, and SetActive mirrors it visually through
        /// Discolor.
        /// </summary>
        protected bool Active = true;

        public void ActiveBG(bool key)
        {
            if (bg != null)
            {
                bg.enabled = key;
            }
        }

        /// <summary>
        /// Runs on each drag frame; only the itemCount Init overload sets it, and every other Init
        /// clears it.
        /// </summary>
        private Action ActionOnDrag;

        public void SetActive(bool _isActive)
        {
            Active = _isActive;
            Discolor(_isActive);
        }

        protected virtual void Discolor(bool _isActive)
        {
            // Inactive look uses the ice material and a semi-transparent white background; active
            // restores the default material and opaque white.
            image.material = _isActive ? null : Materials.Get(MaterialType.Ice);
            bg.color = _isActive ? Color.white : new Color(1f, 1f, 1f, 0.7058824f);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (Active && Draggable)
            {
                HideHint();
                countText.enabled = false;
                isDragged = true;

                // Moving the image out of its slot and making it the last sibling draws it above
                // neighbouring slots while dragged.
                image.transform.SetParent(myTransform.parent);
                image.transform.SetAsLastSibling();
            
                if (UIEventManager.onReciepeDragStart != null)
                {
                    UIEventManager.onReciepeDragStart(myId);
                }
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (Active && Draggable)
            {
                image.transform.SetAsLastSibling();

                Vector2 pos;
                // Maps the mouse position into the cached canvas's local space and back to world
                // space, so the icon follows the pointer under the canvas camera; myCanvas is set
                // in OnPointerDown, which must run first.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform,
                    Input.mousePosition, myCanvas.worldCamera, out pos);
                image.transform.position = myCanvas.transform.TransformPoint(pos);
                ActionOnDrag.Execute();
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // The count is re-shown only if the current Init asked for it.
            if (showCount)
            {
                countText.enabled = true;
            }
            // The reset runs whether or not the drag was allowed, so the icon always ends back in
            // its slot.
            RecipeDragEnd();
            isDragged = false;
        }

        /// <summary>
        /// Puts the icon back at the slot's origin, shrinks it, then raises the drag-end event
        /// followed by the after-drag-end event, and re-enables the background last.
        /// </summary>
        protected void RecipeDragEnd()
        {
            image.transform.SetParent(myTransform);
            image.transform.localPosition = Vector3.zero;
            image.transform.SetAsLastSibling();
            MinIcon();
            
            if (UIEventManager.onReciepeDragEnd != null)
            {
                UIEventManager.onReciepeDragEnd();
            }
            if (UIEventManager.onAfterReciepeDragEnd != null)
            {
                UIEventManager.onAfterReciepeDragEnd();
            }
            ActiveBG(true);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (showHint)
            {
                ShowHint();
            }
            MaximazeIcon();

            myCanvas = UIMainInterface.MainInterface.myCanvas;
            
        }

        private void OnEnable()
        {
            // Each time the object is enabled, the icon is returned to its slot at normal size.
            SetStartPosition();
        }

        protected virtual void SetStartPosition()
        {
            image.transform.SetParent(myTransform);
            // Index 1 places the icon right after the slot's first child.
            image.transform.SetSiblingIndex(1);
            isDragged = false;
            MinIcon();
            image.transform.localPosition = Vector3.zero;
            image.transform.rotation = Quaternion.identity;
            if (needLevelText != null)
            {
                needLevelText.transform.rotation = Quaternion.identity;
            }
        }
        

        /// <summary>
        /// Clears the drag callback and resets the position before the base Init, then sets count
        /// visibility after it, so this value wins.
        /// </summary>
        public override void Init(int id, int count, int need, bool _showCount = false)
        {
            ActionOnDrag = null;
            Active = true;
            SetStartPosition();
            showCount = _showCount;

            base.Init(id, count, need, _showCount);
            countText.enabled = _showCount;
        }

        public void Init(Sprite basket, EntityCategory category, bool _showCount = false, bool _active = true,
            int itemId = -1, bool _showHint = false)
        {
            ActionOnDrag = null;
            myId = itemId;
            Discolor(_active);
            image.transform.localPosition = Vector3.zero;
            image.sprite = basket ?? image.sprite;
            this.category = category;
            Active = _active;
            showHint = _showHint;

            // Locked entries show the level text, built from itemId: itemId 7 shows "lvl7".
            needLevelText.enabled = !_active;
            if (!_active)
            {
                needLevelText.text = "lvl" + itemId;

            }

            showCount = _showCount;
            // The count is the player's current holding of itemId, not a passed value.
            countText.text = Player.Current.Items.ItemCount(itemId).ToString();
            countText.enabled = _showCount;
        }

        public void Init(Sprite basket, EntityCategory category, int itemCount, int itemId = -1,
            bool _showCount = false)
        {
            // The callback captures itemId, so each drag frame replaces the initial itemCount with
            // the player's current holding.
            ActionOnDrag = delegate { countText.text = Player.Current.Items.ItemCount(itemId).ToString(); };
            myId = itemId;
            Discolor(true);
            image.transform.localPosition = Vector3.zero;
            image.sprite = basket ?? image.sprite;
            this.category = category;
            needLevelText.enabled = false;
            Active = true;
            showCount = _showCount;

            countText.text = (itemCount).ToString();
            countText.enabled = showCount;
        }

        public void Init(Sprite basket, EntityCategory category, int need, int count, int itemId, bool _showCount = false)
        {
            ActionOnDrag = null;
            myId = itemId;
            Discolor(true);
            image.transform.localPosition = Vector3.zero;
            image.sprite = basket ?? image.sprite;
            this.category = category;
            needLevelText.enabled = false;
            Active = true;
            // Shows count over need, e.g. "3/5", colored bad because 3 < 5; an equal or larger
            // count is good.
            countText.text = string.Format("{0}/{1}", count, need);
            showCount = _showCount;
            countText.enabled = showCount;
            if (count >= need)
            {
                countText.color = GoodColor;
            }
            else
            {
                countText.color = BadColor;
            }
        }
    }
}
