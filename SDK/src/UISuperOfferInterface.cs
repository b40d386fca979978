/*
 * Shows the active special offer with a countdown and discounted price, and starts the purchase
 * when Buy is pressed. SpecialOfferData.ShowOffer opens it through Show with the offer's bundle,
 * and OnOpen reads the current offer from the player's SpecialOfferData for the slider, prices and
 * gem-or-coin decorations. Buying stops the offer, which starts its cooldown, and closes the
 * window.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using System.Collections;
using System;

public class UISuperOfferInterface : WindowBase {

	[SerializeField] Button closeButton, buyNowButton;
	[SerializeField] Text timeText;
	[SerializeField] UITimeSlider slider;
    [SerializeField] Text saleValueText, oldPrice, newPrice, salePercent;

    [SerializeField] GameObject leftDecorGem, rightDecorGem;
    [SerializeField] GameObject leftDecorCoin, rightDecorCoin;
    [SerializeField] GameObject bagImageGem, bagImageCoin;
    public static UISuperOfferInterface Instance;
	SpecialOfferData offerData;
	virtualGood myGoods;

	protected override void Awake() {
		Instance = this;
        // Cached once, from whichever player is current when Awake runs.
        offerData = Player.Current.SpecialOfferData;
        base.Awake();
    }

    void BuyDiamondsNow() {
		if (myGoods != null)
			IAPWrapper.Purchase (myGoods.tag);
		else
			Debug.LogError ("mygoods is null");
		// StopOffer runs right after Purchase is called, so the offer ends and its cooldown starts
		// whether or not myGoods was set.
		offerData.StopOffer ();
		Close ();
	}

	public void Show(virtualGood goods) {
		myGoods = goods;
		Open ();
	}

	public override void OnOpen() {
		buyNowButton.onClick.AddListener (BuyDiamondsNow);
		closeButton.onClick.AddListener (() => {
			Close ();
		});
		// The slider shows the seconds left of offerTime.
		slider.SetWithoutAnimation((int)(offerData.NextTime - Clocks.time), offerData.Offer.offerTime);
		StartCoroutine (UpdateTime ());
		// Prices come from the offer's bundle looked up again, not from the myGoods passed to
		// Show.
		virtualGood g = offerData.Offer.GetBundle ();
		saleValueText.text = g.amount.ToString ();
		float price;
		// If exPrice does not parse, price stays 0 and the new price shows 0$.
		float.TryParse (g.exPrice, out price);
		oldPrice.text = g.exPrice.ToString() + "$";
		// bonusInside acts as a percent discount: e.g. exPrice 9.99 with bonusInside 40 gives 9.99
		// × 60 / 100 = 5.994, shown as 5.99$.
		newPrice.text = Math.Round(price * (100 - g.bonusInside) / 100f, 2) + "$";
		salePercent.text = g.bonusInside.ToString() + "%";
		leftDecorGem.SetActive (g.id == Player.Current.Items.Gems.id);
		rightDecorGem.SetActive (g.id == Player.Current.Items.Gems.id);
		bagImageGem.SetActive (g.id == Player.Current.Items.Gems.id);
		leftDecorCoin.SetActive (g.id == Player.Current.Items.Coins.id);
		rightDecorCoin.SetActive (g.id == Player.Current.Items.Coins.id);
	    bagImageCoin.SetActive (g.id == Player.Current.Items.Coins.id);
        base.OnOpen ();
	}
	public override void OnClose() {
		myGoods = null;
		buyNowButton.onClick.RemoveAllListeners ();
		closeButton.onClick.RemoveAllListeners ();
		UIMainInterface.MainInterface.SpecialOfferButton.GetComponent<EnhancedButton>().Pump();
        base.OnClose ();
	}

	IEnumerator UpdateTime() {
		WaitForSeconds second = new WaitForSeconds (1f);
		while (true) {
			// Clamped at zero so the slider stops at 0 after expiry; the loop has no exit of its
			// own.
			long lost = offerData.NextTime - Clocks.time;
			if (lost < 0)
				lost = 0;
			slider.Value = (int)lost;
			yield return second;
		}
	}
}
