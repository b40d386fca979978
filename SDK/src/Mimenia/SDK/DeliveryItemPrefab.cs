/*
 * Shows Mark when the player owns at least the item's Count and keeps the item so the icon button
 * can open its hint. Without an assigned ImageButton, Awake logs a warning and clicks open
 * nothing.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK
{
    /// <summary>
    /// Delivery slot whose Mark shows when the player owns at least the needed count.
    /// </summary>
    public class DeliveryItemPrefab : ItemPrefab
    {
        public GameObject Mark;

        [SerializeField]
        protected Button ImageButton;

        private Item Item;

        private void Awake()
        {
            if (ImageButton == null)
            {
                Debug.LogWarning("нет кнопки " + gameObject.name);
                return;
            }

            ImageButton.onClick.AddListener(() =>
            {
                // Item is read at click time, so the hint uses whichever Item the latest Init
                // stored.
                GUIManager.Instance.GetWindow<UIItemHInt>().Init(Item);
            });
        }

        public override void Init(Item component)
        {
            Item = component;

            int needCount = component.Count;
            int playerCount = Player.Current.Items.ItemCount(component.id);

            // E.g. need 3 and owning 3 shows Mark; owning 2 hides it.
            Mark.SetActive(playerCount >= needCount);

            base.Init(component);
        }
    }
}
