using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Road editing bar. While it is shown the transparent backdrop passes map taps on to the map
	/// (WindowBackground.MapClick → GameCamera.Tap at the ground point under the tap) instead of
	/// closing windows; Done hides it and calls back.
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

		public override void Show()
		{
			base.Show();
			WindowBackground.Instance.MapClick -= OnMapClick;
			WindowBackground.Instance.MapClick += OnMapClick;
		}

		public override void Hide()
		{
			if (WindowBackground.Instance != null)
			{
				WindowBackground.Instance.MapClick -= OnMapClick;
			}
			base.Hide();
		}

		private void OnMapClick(Vector2 _screenPoint)
		{
			var camera = Camera.main;
			if (camera == null || GameCamera.instance == null)
			{
				return;
			}
			var ray = camera.ScreenPointToRay(_screenPoint);
			if (Mathf.Abs(ray.direction.y) < 0.0001f)
			{
				return;
			}
			GameCamera.instance.Tap(ray.origin - ray.direction * (ray.origin.y / ray.direction.y));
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
