/*
 * Popup that shows a gift's icon, amount and localized title, and runs a caller callback when it
 * closes. Init fills the fields, stores the callback and opens the window. OnOpen wires both
 * buttons to Close, and OnClose removes those listeners and runs the callback before the base
 * close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK
{
    public class UIGemsGift : GUI.WindowBase
    {
        public Image image;
        public Text count;
        public Text title;

        public Button GetRewardButton;
		public Button CloseButton;

		private event Action onCloseAction;

        public void Init(Action onClose, int giftId, int giftCount, string tag)
        {
            image.sprite = ItemDatabase.instance[giftId].icon;
            count.text = giftCount.ToString();
            title.text = tag.Localize();
            onCloseAction = onClose;

            Open();
        }

        public override void OnOpen()
        {
            GetRewardButton.onClick.AddListener(delegate{Close();});

            CloseButton.onClick.AddListener( delegate{Close();});

            base.OnOpen();
        }

        public override void OnClose()
        {
            GetRewardButton.onClick.RemoveAllListeners();
            CloseButton.onClick.RemoveAllListeners();

            onCloseAction.Execute();
            // Cleared after running so a later close does not fire the same callback again.
            onCloseAction = null;

            base.OnClose();
        }
    }
}
