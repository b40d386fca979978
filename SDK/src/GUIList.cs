using System;
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK.GUI;

/// <summary>
/// Pool of GUIItem cells under this object. The cell type is the one the owning component's data
/// names for this list (see GUIPrefab); cells are made once and reused after Clear.
/// </summary>
public class GUIList : MonoBehaviour
{
	private readonly List<GUIItem> elements = new List<GUIItem>();
	private Type cellType;

	/// <summary>
	/// Cells in use: one past the highest index fetched since the last Clear.
	/// </summary>
	public int count { get; private set; }

	public GUIItem this[int i]
	{
		get { return i >= 0 && i < elements.Count ? elements[i] : null; }
	}

	public void Clear()
	{
		Clear(0);
	}

	/// <summary>
	/// Hides the cells from _from on; the first _from cells stay as they are.
	/// </summary>
	public void Clear(int _from)
	{
		for (int i = Math.Max(0, _from); i < elements.Count; i++)
		{
			elements[i].gameObject.SetActive(false);
		}
		count = Math.Min(count, Math.Max(0, _from));
	}

	/// <summary>
	/// Returns cell i, making the missing cells up to it (hidden), and shows it when _active.
	/// </summary>
	public GUIItem getElement(int i, bool _active = true)
	{
		if (cellType == null)
		{
			cellType = GUIPrefab.CellType(this);
		}
		while (elements.Count <= i)
		{
			var go = GUIPrefab.Create(cellType, transform, cellType.Name + elements.Count);
			var item = go.GetComponent<GUIItem>();
			item.index = elements.Count;
			elements.Add(item);
		}
		var element = elements[i];
		element.index = i;
		element.transform.SetSiblingIndex(i);
		element.gameObject.SetActive(_active);
		count = Math.Max(count, i + 1);
		return element;
	}
}
