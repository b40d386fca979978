/*
 * Window that asks the player to pay for a list of items, with a localized title, text and button
 * label, and with payment callbacks wired to its buttons.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;

using UnityEngine.UI;

using UnityEngine;

public class UIDefaultNeedItem : UINeedItem
{
    public Text title;
    public Text text;
    public Text buttonText;

    /// <summary>
    /// The buttons' earlier handlers are replaced, so calling Set again on the same window leaves
    /// one handler on each button.
    /// </summary>
    public void Set(IList<Item> items, Payment.EventHandler onPayAccepted, Payment.EventHandler onPayDeclined, string titleTag, string textTag, string buttonTextTag)
    {
        Open();
        title.text = Language.Get(titleTag);
        text.text = Language.Get(textTag);
        buttonText.text = Language.Get(buttonTextTag);


        okButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(Close);
        okButton.onClick.AddListener(()=>
        {
            // The window closes before Payment.Pay starts, and the accept and decline callbacks
            // are handed on to it.
            Close();

            Payment.Pay(items, onPayAccepted, onPayDeclined, gameObject, "Payment.Pay");

        });

        // Added after Close, so closing runs first and then reports the decline.
        closeButton.onClick.AddListener(() =>
        {
            if (onPayDeclined != null)
                onPayDeclined();
        });

        SetItems(items);
    }
}
