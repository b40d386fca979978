/*
 * Drives one shared backdrop Image that sits just behind the open window or menu and fades in and
 * out through a TweenAlpha on the same GameObject. The static Show, ShowTransparent and Close
 * entry points first look for the backdrop among GUIManager's children if Instance is still unset.
 * The first two then call the instance Show, which activates, tints and reorders the backdrop.
 * Close starts a reverse fade whose finish hook disables the image. Clicks on the backdrop either
 * close all windows in the main UI or, while the road-editing interface is active and enabled, are
 * raised as MapClick with their screen position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK.GUI;


namespace Mimenia.SDK.GUI
{
	[RequireComponent(typeof(Image))]
	public class WindowBackground : MonoBehaviour, IPointerClickHandler
	{
		public static WindowBackground Instance { get; private set; }

		/// <summary>
		/// Tint for dark backdrops; white leaves the Image's sprite colors unchanged.
		/// </summary>
		private static Color shadow = Color.white;
		/// <summary>
		/// Used for non-dark backdrops and restored after a fade-out completes.
		/// </summary>
		private static Color transparent = new Color (0f, 0f, 0f, 0f);

		private Image backImage;
		private TweenAlpha alphaTweener;

		public delegate void MapClickHandler(Vector2 screenPoint);
		public event MapClickHandler MapClick;

		void Awake()
		{
			// Only the first instance to wake becomes Instance and caches its Image; later
			// instances leave backImage unset.
			if (Instance == null)
			{
				Instance = this;
				backImage = GetComponent<Image> ();
			}

			// Every instance needs a TweenAlpha here; this duration applies to both fade-in and
			// fade-out.
			alphaTweener = GetComponent<TweenAlpha> ();
			alphaTweener.duration = 0.2f;
		}

		#region IPointerClickHandler implementation

		public void OnPointerClick(PointerEventData eventData)
		{
			// With the road editor missing or inactive, the click belongs to the main UI.
			if (UIRoadEditInterface.Instance == null || !(UIRoadEditInterface.Instance).isActiveAndEnabled)
			{
				// for main UI
				if (GUIManager.Instance.AnyWindowsOpened (true, false)) 
				{
					GUIManager.Instance.CloseAllWindows (false);
					Close ();
				}
			}
			else
			{
				// Needs at least one MapClick subscriber whenever the road editor is active.
				MapClick (eventData.position);
			}
		}

		#endregion

		public void Show(RectTransform windowTransform, bool black)
		{
			// The fade restarts from its beginning only when the backdrop was hidden, so an
			// already visible backdrop fades forward from its current alpha.
			if (!gameObject.activeInHierarchy)
			{
				gameObject.SetActive (true);

				alphaTweener.ResetToBeginning ();
			}

			backImage.enabled = true;
			backImage.color = (black) ? shadow : transparent;
			// Drops any pending Close hook, so a fade-out still running cannot disable the image
			// that is now being shown.
			alphaTweener.onFinished = null;
			alphaTweener.PlayForward ();

			Instance.transform.SetParent (windowTransform.parent);
			// Placing the backdrop just before the window draws it behind that window; one less
			// when the backdrop stands before it, since it leaves its place first.
			int index = windowTransform.GetSiblingIndex ();
			// Example: siblings [B, X, Y, W] with the backdrop B at 0 and the window W at 3 gives
			// SetSiblingIndex(2), leaving [X, Y, B, W].
			Instance.transform.SetSiblingIndex (Instance.transform.GetSiblingIndex () < index ? index - 1 : index);
		}

		/// <summary>
		/// For windows, false closes the backdrop and true shows it dark.
		/// </summary>
		public static void Show(bool show, WindowBase window)
		{
			if (!show)
			{
				Close ();
				return;
			}
			if (Instance == null)
			{
				// The search includes inactive children and takes the first match; with no match,
				// the call does nothing.
				var rs = GUIManager.Instance.gameObject.GetComponentsInChildren<WindowBackground> (true);
				if (rs != null && rs.Length > 0)
				{
					Instance = rs [0];
					Instance.backImage = Instance.gameObject.GetComponent<Image> ();
				} else
				{
					return;
				}
			}

			var r = window.transform as RectTransform;

			Instance.Show (r, true);
		}

		// draw transparent background (for .transparent option) of window
		public static void ShowTransparent(WindowBase window)
		{
			if (Instance == null)
			{
				var rs = GUIManager.Instance.gameObject.GetComponentsInChildren<WindowBackground> (true);
				if (rs != null && rs.Length > 0)
				{
					Instance = rs [0];
					Instance.backImage = Instance.gameObject.GetComponent<Image> ();
				} else
				{
					return;
				}
			}

			var r = window.transform as RectTransform;

			Instance.Show (r, false);
		}

		/// <summary>
		/// Menus always get the transparent backdrop, never the dark one.
		/// </summary>
		public static void Show(bool show, MenuBase menu)
		{
			if (!show)
			{
				Close ();
				return;
			}
			if (Instance == null)
			{
				var rs = GUIManager.Instance.gameObject.GetComponentsInChildren<WindowBackground> (true);
				if (rs != null && rs.Length > 0)
				{
					Instance = rs [0];
					Instance.backImage = Instance.gameObject.GetComponent<Image> ();
				}
				else
				{
					return;
				}
			}

			var r = menu.transform as RectTransform;

			Instance.Show (r, false);
		}

		/// <summary>
		/// The fade reverses from the current alpha. The image stays enabled until the fade
		/// finishes, unless a Show call clears this hook before then.
		/// </summary>
		public static void Close()
		{
			if (Instance == null)
			{
				var rs = GUIManager.Instance.gameObject.GetComponentsInChildren<WindowBackground> (true);
				if (rs != null && rs.Length > 0)
				{
					Instance = rs [0];
					Instance.backImage = Instance.gameObject.GetComponent<Image> ();
					Instance.alphaTweener = Instance.GetComponent<TweenAlpha> ();
				}
				else
				{
					return;
				}
			}

			// Replaces, rather than adds to, any earlier finish list.
			Instance.alphaTweener.onFinished = new System.Collections.Generic.List<EventDelegate> ()
			{
				new EventDelegate (delegate {
					Instance.backImage.enabled = false;
					Instance.backImage.color = transparent;
				})
			};
			Instance.alphaTweener.PlayReverse ();
		}
	}
}
