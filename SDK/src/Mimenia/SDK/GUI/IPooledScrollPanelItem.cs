using UnityEngine;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A cell of a PooledScrollPanel: it gets its data, then OnShow when shown and OnHide when
	/// taken back.
	/// </summary>
	public interface IPooledScrollPanelItem
	{
		object Data { get; set; }
		void OnShow();
		void OnHide();
		GameObject gameObject { get; }
		Transform transform { get; }
	}
}
