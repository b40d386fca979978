/*
 * Sets a slider and a label from a used and size pair.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Storage fill: the bar and "used/size".
	/// </summary>
	public class StorageProgressBar : MonoBehaviour
	{
		[SerializeField]
		private Slider bar;
		[SerializeField]
		private Text countText;

		public void calcProgress(int _used, int _size)
		{
			// The ratio is clamped to 0..1, and the bar is full when size is 0. 45/60 gives 0.75;
			// 70/60 gives 1.
			bar.value = _size > 0 ? Mathf.Clamp01((float)_used / _size) : 1f;
			countText.text = _used + "/" + _size;
		}
	}
}
