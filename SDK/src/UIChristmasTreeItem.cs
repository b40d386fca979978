/*
 * Opens the recipe hint window when hints are enabled, showing the item's id, its capitalized
 * localized name and "_info" text, and the recipe components.
 */
using Mimenia.SDK;
using Mimenia.SDK.Analytics;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using Mimenia.SDK.ReferencedData;
using Mimenia.SDK.Resources;
using UnityEngine;
using UnityEngine.UI;

public class UIChristmasTreeItem : ReceipeItem
{
	protected override void ShowHint()
	{
		if (showHint)
		{
		    GUIManager.Instance.GetWindow<UIReceipeHint>().Init(receipeCraftData.Item.id, receipeCraftData.Item.name.CapitalLocalize(),
				(receipeCraftData.Item.name + "_info").CapitalLocalize(), -1, receipeCraftData.Components,true);
		}
	}
}
