/*
 * Button whose pointer release runs the base handling, then TapjoyMimenia.ShowOffers.
 */
using DG.Tweening;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using UnityEngine.EventSystems;

public class TapJoyButton : EnhancedButton
{
	public override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp (eventData);

		TapjoyMimenia.ShowOffers ();
	}
}
