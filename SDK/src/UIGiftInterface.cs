/*
 * A gift window reached through the static Show, which fetches the shared instance from
 * GUIManager; Set opens the window and then stores the gift list in gifts.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Items;
using System.Collections.Generic;

public class UIGiftInterface : WindowBase
{
	[SerializeField]
	private Animator giftAnim;
	[SerializeField]
	private GUIList items;
	protected IList<Item> gifts;

	private void Set(IList<Item> gifts)
	{
        Open();
		this.gifts = gifts;
	}

	public static void Show(IList<Item> gifts)
	{
		GUIManager.Instance.GetWindow<UIGiftInterface>().Set(gifts);
	}
}
