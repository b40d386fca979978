using UnityEngine;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// The main screen's canvas; Camera is the camera it is drawn with (null for an overlay canvas).
	/// </summary>
	public static class HUD
	{
		public static Canvas Canvas
		{
			get { return GUIManager.Instance != null ? GUIManager.Instance.GetComponent<Canvas>() : null; }
		}

		public static Camera Camera
		{
			get { return Canvas != null ? Canvas.worldCamera : null; }
		}
	}
}
