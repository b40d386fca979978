/*
 * Shows one required item with the player's held count against the needed count, and when the
 * player is short, offers a buy button priced in gems for the missing amount. Init stores the item
 * and a parent refresh callback, sets the icon and calls CheckEnough. CheckEnough picks the count
 * color, toggles the ok mark against the buy button and rewires that button to BuyItem. A purchase
 * through Payment then runs the parent callback so the owner can rebuild. Tapping the image opens
 * the item hint window for the stored item.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.UI;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK
{
    public class BuyItemPrefab : ItemPrefab
    {
        [SerializeField] protected Text price;
        [SerializeField] protected Button buyItemButton;
        [SerializeField] protected Image okImage;
        protected Item myItem;
        protected int gemPrice;

        protected Action refreshParent;

        [SerializeField]
        protected Button ImageButton;

        private void Awake()
        {
            // Without an image button, only a warning naming the object is logged and no hint
            // listener is added.
            if (ImageButton == null)
            {
                Debug.LogWarning("нет кнопки " + gameObject.name);
                return;
            }

            ImageButton.onClick.AddListener(() =>
            {
                GUIManager.Instance.GetWindow<UIItemHInt>().Init(myItem);
            });
        }

        protected void BuyItem()
        {
            // Passes the whole stored item as the purchase list, and refreshParent runs inside the
            // first callback given to Payment.
            Payment.PurchaseShortage(new List<Item>() {myItem},delegate
            {
                refreshParent.Execute();
            },null,gameObject,"Buy: " + myItem.name);
        }

        protected virtual void CheckEnough()
        {
            int needCount = myItem.Count;
            int playerCount = Player.Current.Items.ItemCount(myItem.id);

            var isEnough = needCount <= playerCount;

            countText.color = isEnough ? GoodColor : BadColor;
            countText.text = playerCount + "/" + needCount;
            
            okImage.enabled = isEnough;
            buyItemButton.gameObject.SetActive(!isEnough);

            if (!isEnough)
            {
                // Listeners are cleared first so repeated checks don't stack duplicate BuyItem
                // handlers on the same button.
                buyItemButton.onClick.RemoveAllListeners();
                buyItemButton.onClick.AddListener(BuyItem);

                // The price covers only the shortfall: need 5 and held 2 prices 3 of the item.
                gemPrice = Payment.GetHardPrice(new Item(myItem.id, needCount - playerCount));
                price.text = gemPrice.ToString();
            }
        }


        public virtual void Init(Item item, Action refresh)
        {
            refreshParent = refresh;
            myItem = item;

            image.sprite = ItemDatabase.instance[item.id].icon;
            CheckEnough();
        }

        public virtual void Init(QuestInfo quest, Item item, Action<QuestInfo> refresh)
        {
        }
    }
}
