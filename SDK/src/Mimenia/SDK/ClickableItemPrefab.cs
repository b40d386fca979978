/*
 * Pressing the icon tweens its scale up and back and, when hints are on, opens the shared hint
 * window for the id that Init stored, skipping coins. isItem picks what the hint shows: a new Item
 * built from the id with count 0, or the EntityDatabase entry for that id. Both Init overloads
 * store the id and force hints on; the four-argument one also writes "count/need" and colours it.
 */
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mimenia.SDK
{
    /// <summary>
    /// Item icon that pops its scale and shows a hint on press.
    /// </summary>
    public class ClickableItemPrefab : ItemPrefab, IPointerDownHandler
    {
        [SerializeField]
        protected TweenScale iconScaleTweener;
        /// <summary>
        /// Set by Init; read by ItemId and by ShowHint to choose what the hint shows.
        /// </summary>
        protected int myId;
        [SerializeField] protected bool showHint;
		/// <summary>
		/// True opens the hint for an Item; false looks the id up in EntityDatabase instead.
		/// </summary>
		protected bool isItem = true; 

        public int ItemId
        {
            get { return myId; }
        }

        /// <summary>
        /// Scales 1 to 1.3 in 0.15 s, then the finish handler plays 1.3 back to 1; reset makes a
        /// repeat press restart from 1.
        /// </summary>
        protected void MaximazeIcon()
        {
            iconScaleTweener.method = UITweener.Method.EaseInOut;
            iconScaleTweener.from = Vector3.one;
            iconScaleTweener.to = Vector3.one * 1.3f;
            iconScaleTweener.duration = 0.15f;
            // Assigning a new list instead of adding to it keeps a single finish handler however
            // often the icon is pressed.
            iconScaleTweener.onFinished = new List<EventDelegate>()
            {
                new EventDelegate(delegate
                {
                    iconScaleTweener.from = Vector3.one * 1.3f;
                    iconScaleTweener.to = Vector3.one * 1f;
                    iconScaleTweener.PlayForward();
                })
            };
            iconScaleTweener.ResetToBeginning();
            iconScaleTweener.PlayForward();
        }

        protected void MinIcon()
        {
            // Snaps the image straight back to unit scale, with no tween.
            image.transform.localScale = Vector3.one;
        }

        public virtual void Init(int id, int count, int need, bool _showCount = true)
        {
            myId = id;
            // Every Init turns hints on, overriding the serialized value.
            showHint = true;
            image.sprite = ItemDatabase.instance[id].icon;
            // For example, count 2 and need 5 show "2/5" in BadColor.
            countText.text = string.Format("{0}/{1}", count, need);
            // Equal counts count as enough, e.g. "3/3" is GoodColor.
            if (count >= need)
            {
                countText.color = GoodColor;
            }
            else
            {
                countText.color = BadColor;
            }
        }

        public override void Init(int id, string count)
        {
            // Unlike the other overload, text and colour are left to the base Init.
            base.Init(id, count);

            showHint = true;
            myId = id;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            MaximazeIcon();
            ShowHint();
        }

       
        protected virtual void ShowHint()
        {
            if (showHint)
            {
                // No hint for coins.
                if (myId == Player.Current.Items.Coins.id)
                {
                    return;
                }

                if (isItem)
				{
					GUIManager.Instance.GetWindow<UIItemHInt>().Init(new Item(myId, 0));	
				}
				else
				{
					GUIManager.Instance.GetWindow<UIItemHInt>().Init(EntityDatabase.instance[myId]);	
				}
            }
        }

        protected virtual void HideHint()
        {
            // Closes the shared hint window whichever item opened it; DragItemPrefab calls this
            // when a drag begins.
            GUIManager.Instance.GetWindow<UIItemHInt>().Close();
        }
    }
}
