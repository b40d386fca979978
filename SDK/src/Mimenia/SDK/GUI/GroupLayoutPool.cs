using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Pool of cells laid out by the layout group on this object. The cell type comes from the
	/// owning component's data (see GUIPrefab).
	/// </summary>
	[RequireComponent(typeof(HorizontalLayoutGroup))]
	public class GroupLayoutPool : MonoBehaviour
	{
		private readonly List<GameObject> elements = new List<GameObject>();
		private Type cellType;

		public int Count { get; private set; }

		public GameObject this[int i]
		{
			get { return i >= 0 && i < elements.Count ? elements[i] : null; }
		}

		public void Clear()
		{
			foreach (var element in elements)
			{
				element.SetActive(false);
			}
			Count = 0;
		}

		/// <summary>
		/// Returns cell i (made when missing) and sets it active or not; _toEnd also moves it after
		/// the other cells, so the layout follows the order of the calls.
		/// </summary>
		public GameObject getElement(int i, bool _active = true, bool _toEnd = false)
		{
			if (cellType == null)
			{
				cellType = GUIPrefab.CellType(this);
			}
			while (elements.Count <= i)
			{
				elements.Add(GUIPrefab.Create(cellType, transform, cellType.Name + elements.Count));
			}
			var element = elements[i];
			var item = element.GetComponent<GUIItem>();
			if (item != null)
			{
				item.index = i;
			}
			if (_toEnd)
			{
				element.transform.SetAsLastSibling();
			}
			element.SetActive(_active);
			Count = Math.Max(Count, i + 1);
			return element;
		}
	}
}
