using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Road editing bar. While it is shown the transparent backdrop passes map taps to
	/// WindowBackground.MapClick (for the road builder) instead of closing windows; Done hides it
	/// and calls back.
	/// </summary>
	public class UIRoadEditInterface : MenuBase
	{
		public static UIRoadEditInterface Instance { get; private set; }

		[SerializeField]
		private Button doneButton;

		private Action onDone;

		private void Awake()
		{
			Instance = this;
			doneButton.onClick.AddListener(Done);
		}

		public void Show(Action _onDone)
		{
			onDone = _onDone;
			Show();
		}

		private void Done()
		{
			var done = onDone;
			onDone = null;
			Hide();
			done.Execute();
		}
	}
}
