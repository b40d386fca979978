/*
 * Extension methods on WindowBase.WindowSettings. Each one reports whether a single flag bit is
 * set, whatever else the value holds.
 */
using UnityEngine;



namespace Mimenia.SDK.GUI
{
	public static class _WindowssHelper
	{
		/// <summary>
		/// Example: MANUAL_CLOSE combined with HIDE_MAIN_UI makes both this and IsHideMainUI return
		/// true.
		/// </summary>
		public static bool IsManualCloseOnly(this WindowBase.WindowSettings _settings)
		{
			return (_settings & WindowBase.WindowSettings.MANUAL_CLOSE) > 0;
		}

		/// <summary>
		/// Tests NO_CLOSE_ON_OPEN, despite the method's wording.
		/// </summary>
		public static bool IsNoCloseallOnOpen(this WindowBase.WindowSettings _settings)
		{
			return (_settings & WindowBase.WindowSettings.NO_CLOSE_ON_OPEN) > 0;
		}

		/// <summary>
		/// Tests the INVISIBLE_BACK bit.
		/// </summary>
		public static bool IsHideDarkBack(this WindowBase.WindowSettings _settings)
		{
			return (_settings & WindowBase.WindowSettings.INVISIBLE_BACK) > 0;
		}

        public static bool IsTransparentBack(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.TRANSPARENT_BACK) > 0;
        }

        public static bool IsVignetteBack(this WindowBase.WindowSettings _settings)
        {
            return (_settings & WindowBase.WindowSettings.VIGNETTE_BACK) > 0;
        }

        public static bool IsHideMainUI(this WindowBase.WindowSettings _settings)
		{
			return (_settings & WindowBase.WindowSettings.HIDE_MAIN_UI) > 0;
		}

		/// <summary>
		/// Tests the CLOSE_BY_OTHER_WINDOW bit.
		/// </summary>
		public static bool IsCloseByAnyOpen(this WindowBase.WindowSettings _settings)
		{
			return (_settings & WindowBase.WindowSettings.CLOSE_BY_OTHER_WINDOW) > 0;
		}
	}
}
