/*
 * An upgrade window whose Awake wires the close button to Close and the upgrade button to
 * UpgradeHotel before the base window setup runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;

public class UIUpgradeHotelInterface : Mimenia.SDK.GUI.WindowBase
{
	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private Button upgradeButton;

	protected override void Awake ()
	{
		closeButton.onClick.AddListener (CloseWindow);
		upgradeButton.onClick.AddListener (UpgradeHotel);
		base.Awake ();
	}

	private void CloseWindow ()
	{
		Close ();
	}

	private void UpgradeHotel ()
	{

	}
}
