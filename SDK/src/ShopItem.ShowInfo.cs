using UnityEngine;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;

public partial class ShopItem
{
	[SerializeField]
	private GameObject infoPanel = null;
	[SerializeField]
	private GUIList infoList = null;

	/// <summary>
	/// Turns the tile to its info side: one row per product of the building (icon and making
	/// time). The info button becomes the back button, which turns the tile back and calls _onBack.
	/// </summary>
	private void ShowInfo(System.Action _onBack)
	{
		infoPanel.SetActive(true);
		infoList.Clear();
		var jobs = ComponentJobQueue.Get(entity);
		if (jobs != null)
		{
			for (int i = 0; i < jobs.RecipeList.Count; i++)
			{
				var recipe = jobs.RecipeList[i];
				var row = infoList.getElement(i) as ShopItemDescriptionPrefab;
				row.Init(recipe.Item.Data != null ? recipe.Item.Data.icon : null, Clocks.SecToTime(recipe.Time));
			}
		}

		infoButtonToggle.Active = false;
		infoButton.onClick.RemoveAllListeners();
		infoButton.onClick.AddListener(() =>
		{
			infoPanel.SetActive(false);
			infoList.Clear();
			_onBack.Execute();
		});
	}
}
