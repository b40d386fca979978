using UnityEngine;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A menu panel over the map: shown with the transparent backdrop, which keeps catching taps
	/// (they reach WindowBackground.MapClick while the road editor is active).
	/// </summary>
	public abstract class MenuBase : MonoBehaviour
	{
		public virtual void Show()
		{
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
			WindowBackground.Show(true, this);
		}

		public virtual void Hide()
		{
			WindowBackground.Show(false, this);
			gameObject.SetActive(false);
		}
	}
}
