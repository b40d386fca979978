/*
 * A confirmation window opened through the static Show, which passes ok and no callbacks plus an
 * item list to the shared instance's Set. OnOpen makes the no button close the window, and OnClose
 * strips both buttons' listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;

public partial class UILastSeed : WindowBase 
{
	[SerializeField]
	private Button okButton;

	[SerializeField]
	private Button noButton;

	[SerializeField]
	private GUIList items;

	public override void OnClose ()
	{
		noButton.onClick.RemoveAllListeners();
		okButton.onClick.RemoveAllListeners();
	}

	public override void OnOpen ()
    {
		noButton.onClick.AddListener(() => Close());
	}

	public static void Show(Action ok, Action no, List<Item> last)
	{
		GUIManager.Instance.GetWindow<UILastSeed>().Set(ok, no, last);
	}
}
