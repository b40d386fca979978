using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// The GUI root (a canvas). On waking it makes the backdrop, the main screen (UIMainInterface,
	/// SoaringText, the road and buy-confirm bars) and one inactive object for every window class
	/// of the game, as the scene would hold them; it needs Player.Current. Windows open and close
	/// through WindowBase; the queue runs its calls one at a time whenever no window is open.
	/// </summary>
	[RequireComponent(typeof(Canvas))]
	public class GUIManager : MonoBehaviour
	{
		public static GUIManager Instance { get; private set; }

		public static event Action<WindowBase> OnWindowOpened;

		private readonly Dictionary<Type, WindowBase> windows = new Dictionary<Type, WindowBase>();
		private readonly List<Action> queue = new List<Action>();
		private bool mainUIHidden;

		/// <summary>
		/// Makes the GUI root with its canvas; everything else is made when it wakes.
		/// </summary>
		public static GUIManager Create()
		{
			var go = new GameObject("GUI", typeof(RectTransform), typeof(Canvas));
			return go.AddComponent<GUIManager>();
		}

		private void Awake()
		{
			Instance = this;

			var back = new GameObject("WindowBackground", typeof(RectTransform), typeof(Image));
			back.AddComponent<TweenAlpha>();
			back.transform.SetParent(transform, false);
			back.AddComponent<WindowBackground>();
			back.GetComponent<Image>().enabled = false;
			back.SetActive(false);

			CreatePart(typeof(UIMainInterface));
			// The notice's text starts hidden, as the prefab holds it; Init shows it.
			CreatePart(typeof(SoaringText)).transform.Find("text").gameObject.SetActive(false);
			CreatePart(typeof(UIRoadEditInterface)).SetActive(false);
			CreatePart(typeof(UIConfirmBuyEntity)).SetActive(false);

			var windowTypes = typeof(WindowBase).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(WindowBase)) && !t.IsAbstract && !t.IsGenericTypeDefinition)
				.OrderBy(t => t.FullName);
			foreach (var type in windowTypes)
			{
				if (!windows.ContainsKey(type))
				{
					CreateWindow(type);
				}
			}
		}

		private GameObject CreatePart(Type _type)
		{
			var go = GUIPrefab.Create(_type, transform, _type.Name);
			go.SetActive(true);
			return go;
		}

		/// <summary>
		/// A window wakes once (active) and then waits closed; a window whose waking fails is logged
		/// and kept, as Unity keeps an object whose Awake threw.
		/// </summary>
		private WindowBase CreateWindow(Type _type, bool _register = true)
		{
			var go = GUIPrefab.Create(_type, transform, _type.Name);
			var window = (WindowBase)go.GetComponent(_type);
			if (_register)
			{
				windows[_type] = window;
			}
			try
			{
				go.SetActive(true);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("Window " + _type.Name + " failed to wake: " + e);
			}
			if (!window.IsOpened)
			{
				go.SetActive(false);
			}
			return window;
		}

		public void Register(WindowBase _window)
		{
			if (!windows.ContainsKey(_window.GetType()))
			{
				windows[_window.GetType()] = _window;
			}
		}

		public T GetWindow<T>() where T : WindowBase
		{
			return (T)GetWindow(typeof(T));
		}

		public WindowBase GetWindow(Type _type)
		{
			WindowBase window;
			if (!windows.TryGetValue(_type, out window) || window == null)
			{
				window = CreateWindow(_type);
			}
			return window;
		}

		public T OpenWindow<T>() where T : WindowBase
		{
			var window = GetWindow<T>();
			window.Open();
			return window;
		}

		/// <summary>
		/// Opens the window now when no window is open and the queue is empty, otherwise after the
		/// windows and calls before it. _first puts it at the head of the queue, _force opens it at
		/// once whatever is open, _unique skips it when it is already open or waiting.
		/// </summary>
		public T OpenWindowQueued<T>(bool _first = false, bool _force = false, bool _unique = false) where T : WindowBase
		{
			var window = GetWindow<T>();
			if (_force || (queue.Count == 0 && !AnyWindowsOpened()))
			{
				window.Open();
				return window;
			}
			if (window.IsOpened || queued.Contains(window))
			{
				if (_unique)
				{
					return window;
				}
				// The shown or waiting one keeps what its caller set: this call waits in a window of its own,
				// which takes the type's place when it opens.
				window = (T)CreateWindow(typeof(T), false);
			}
			queued.Add(window);
			Action open = () =>
			{
				queued.Remove(window);
				var replaced = windows[typeof(T)];
				if (replaced != window && !replaced.IsOpened && !queued.Contains(replaced))
				{
					Destroy(replaced.gameObject);
				}
				windows[typeof(T)] = window;
				window.Open();
			};
			if (_first)
			{
				queue.Insert(0, open);
			}
			else
			{
				queue.Add(open);
			}
			return window;
		}

		private readonly HashSet<WindowBase> queued = new HashSet<WindowBase>();

		/// <summary>
		/// Runs the call now when no window is open and nothing waits, otherwise in turn.
		/// </summary>
		public void CallInQueue(Action _action)
		{
			if (queue.Count == 0 && !AnyWindowsOpened())
			{
				_action.Execute();
			}
			else
			{
				queue.Add(_action);
			}
		}

		private void Update()
		{
			if (queue.Count > 0 && !AnyWindowsOpened())
			{
				var action = queue[0];
				queue.RemoveAt(0);
				action.Execute();
			}
		}

		/// <summary>
		/// True when a window is open and not closing. _closableOnly skips the windows only their
		/// own buttons close; windows without a backdrop (hints, indicators, bubbles) count only
		/// with _withPanels.
		/// </summary>
		public bool AnyWindowsOpened(bool _closableOnly = false, bool _withPanels = false)
		{
			foreach (var window in windows.Values)
			{
				if (window == null || !window.IsOpened || window.IsClosing)
				{
					continue;
				}
				if (_closableOnly && window.Settings.IsManualCloseOnly())
				{
					continue;
				}
				if (!_withPanels && window.Settings.IsHideDarkBack())
				{
					continue;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Closes the open windows; without _force the ones only their own buttons close stay.
		/// </summary>
		public void CloseAllWindows(bool _force)
		{
			foreach (var window in windows.Values.ToList())
			{
				if (window == null || !window.IsOpened)
				{
					continue;
				}
				if (!_force && window.Settings.IsManualCloseOnly())
				{
					continue;
				}
				window.Close(_force);
			}
		}

		internal void BeforeOpen(WindowBase _opening)
		{
			foreach (var window in windows.Values.ToList())
			{
				if (window == null || window == _opening || !window.IsOpened || window.IsClosing)
				{
					continue;
				}
				if (window.Settings.IsCloseByAnyOpen()
					|| (!_opening.Settings.IsNoCloseallOnOpen() && !window.Settings.IsManualCloseOnly()))
				{
					window.Close();
				}
			}
		}

		internal void AfterOpen(WindowBase _window)
		{
			ShowBackground(_window);
			if (_window.Settings.IsHideMainUI() && !mainUIHidden)
			{
				mainUIHidden = true;
				UIEventManager.needShowMainUI.Execute(false);
			}
			OnWindowOpened.Execute(_window);
		}

		internal void AfterClose(WindowBase _window)
		{
			WindowBase top = null;
			bool hideMainUI = false;
			foreach (var window in windows.Values)
			{
				if (window == null || !window.IsOpened || window.IsClosing)
				{
					continue;
				}
				hideMainUI |= window.Settings.IsHideMainUI();
				if (!window.Settings.IsHideDarkBack()
					&& (top == null || window.transform.GetSiblingIndex() > top.transform.GetSiblingIndex()))
				{
					top = window;
				}
			}

			if (top != null)
			{
				ShowBackground(top);
			}
			else if (!_window.Settings.IsHideDarkBack())
			{
				WindowBackground.Close();
			}

			if (mainUIHidden && !hideMainUI)
			{
				mainUIHidden = false;
				UIEventManager.needShowMainUI.Execute(true);
			}
		}

		private static void ShowBackground(WindowBase _window)
		{
			var settings = _window.Settings;
			if (settings.IsHideDarkBack())
			{
				return;
			}
			if (settings.IsTransparentBack())
			{
				WindowBackground.ShowTransparent(_window);
			}
			else
			{
				WindowBackground.Show(true, _window);
			}
		}
	}
}
