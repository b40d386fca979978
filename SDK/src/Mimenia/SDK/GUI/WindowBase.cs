using System;
using UnityEngine;
using Mimenia.SDK.Entities;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// A window under the GUI root. GUIManager makes every window at start (inactive); Open shows it
	/// and Close hides it, with the backdrop, the main UI and the other windows handled by
	/// GUIManager as the window's settings ask.
	/// </summary>
	public abstract class WindowBase : MonoBehaviour
	{
		[Flags]
		public enum WindowSettings
		{
			NONE = 0,
			/// <summary>Closed only by its own buttons: not by the backdrop nor by other windows.</summary>
			MANUAL_CLOSE = 1,
			/// <summary>Opening it leaves the other windows open.</summary>
			NO_CLOSE_ON_OPEN = 2,
			INVISIBLE_BACK = 4,
			TRANSPARENT_BACK = 8,
			VIGNETTE_BACK = 16,
			HIDE_MAIN_UI = 32,
			/// <summary>Closed whenever another window opens.</summary>
			CLOSE_BY_OTHER_WINDOW = 64,
			/// <summary>A bubble over the game: no backdrop, closes nothing, closed only by itself.</summary>
			Popup = MANUAL_CLOSE | NO_CLOSE_ON_OPEN | INVISIBLE_BACK
		}

		[SerializeField]
		private WindowSettings settings;

		[SerializeField]
		private float animationTime = 0.5f;

		/// <summary>
		/// Any handler returning false refuses the opening.
		/// </summary>
		public event Func<bool> CanOpen;

		public WindowSettings Settings
		{
			get { return settings; }
			set { settings = value; }
		}

		/// <summary>
		/// Time over which the windows fill their lists, element by element.
		/// </summary>
		public float AnimationTime
		{
			get { return animationTime; }
		}

		public bool IsOpened { get; private set; }

		protected bool isClosing;
		/// <summary>Set by a window while it fills its lists.</summary>
		protected bool isLoading;

		public bool IsClosing
		{
			get { return isClosing; }
		}

		protected virtual void Awake()
		{
			if (GUIManager.Instance != null)
			{
				GUIManager.Instance.Register(this);
			}
		}

		protected virtual bool TryOpen()
		{
			return true;
		}

		protected virtual bool TryClose()
		{
			return true;
		}

		public virtual void OnOpen()
		{
		}

		public virtual void OnClose()
		{
		}

		/// <summary>
		/// Opens the window; false when it is refused (CanOpen, TryOpen). An open window stays as
		/// it is.
		/// </summary>
		public bool Open()
		{
			if (IsOpened)
			{
				return true;
			}
			if (CanOpen != null)
			{
				foreach (Func<bool> check in CanOpen.GetInvocationList())
				{
					if (!check())
					{
						return false;
					}
				}
			}
			if (!TryOpen())
			{
				return false;
			}

			GUIManager.Instance.BeforeOpen(this);
			IsOpened = true;
			isClosing = false;
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
			OnOpen();
			GUIManager.Instance.AfterOpen(this);
			return true;
		}

		/// <summary>
		/// Opens the window for a tapped entity; windows that show an entity override it.
		/// </summary>
		public virtual bool Open(EntityBase _entity)
		{
			return Open();
		}

		public void Close()
		{
			Close(false);
		}

		/// <summary>
		/// Closes the window; unless _force, TryClose may put it off.
		/// </summary>
		public void Close(bool _force)
		{
			if (!IsOpened || isClosing)
			{
				return;
			}
			if (!_force && !TryClose())
			{
				return;
			}

			isClosing = true;
			try
			{
				OnClose();
			}
			finally
			{
				IsOpened = false;
				isClosing = false;
				isLoading = false;
				gameObject.SetActive(false);
				GUIManager.Instance.AfterClose(this);
			}
		}

		protected void Close<T>() where T : WindowBase
		{
			GUIManager.Instance.GetWindow<T>().Close();
		}
	}
}
