using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Scroll list showing one reused cell per data entry; the cell type is named by the owner's
	/// data (see GUIPrefab) and must implement IPooledScrollPanelItem.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class PooledScrollPanel : MonoBehaviour
	{
		public event Action<IPooledScrollPanelItem> OnItemShow;
		public event Action<IPooledScrollPanelItem> OnItemHide;

		private readonly List<IPooledScrollPanelItem> cells = new List<IPooledScrollPanelItem>();
		private Type cellType;
		private int shown;

		/// <summary>
		/// The cells showing data, in data order.
		/// </summary>
		public IEnumerable<IPooledScrollPanelItem> Items
		{
			get
			{
				for (int i = 0; i < shown; i++)
				{
					yield return cells[i];
				}
			}
		}

		public void SetData(IList _data)
		{
			Clear();
			if (cellType == null)
			{
				cellType = GUIPrefab.CellType(this);
			}
			for (int i = 0; i < _data.Count; i++)
			{
				if (cells.Count <= i)
				{
					var go = GUIPrefab.Create(cellType, transform, cellType.Name + i);
					cells.Add((IPooledScrollPanelItem)go.GetComponent(cellType));
				}
				var cell = cells[i];
				cell.Data = _data[i];
				cell.gameObject.SetActive(true);
				shown = i + 1;
				cell.OnShow();
				if (OnItemShow != null)
				{
					OnItemShow(cell);
				}
			}
		}

		public void Clear()
		{
			for (int i = 0; i < shown; i++)
			{
				var cell = cells[i];
				cell.OnHide();
				cell.gameObject.SetActive(false);
				if (OnItemHide != null)
				{
					OnItemHide(cell);
				}
			}
			shown = 0;
		}
	}
}
