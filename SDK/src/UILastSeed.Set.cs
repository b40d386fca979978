using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

public partial class UILastSeed
{
	/// <summary>
	/// Opens the prompt with the items; OK or No closes it and runs ok or no.
	/// </summary>
	private void Set(Action ok, Action no, List<Item> last)
	{
		if (!Open())
		{
			return;
		}
		noButton.onClick.RemoveAllListeners();
		okButton.onClick.RemoveAllListeners();
		noButton.onClick.AddListener(() =>
		{
			Close();
			no.Execute();
		});
		okButton.onClick.AddListener(() =>
		{
			Close();
			ok.Execute();
		});

		items.Clear();
		for (int i = 0; i < last.Count; i++)
		{
			(items.getElement(i) as ItemPrefab).Init(last[i]);
		}
	}
}
