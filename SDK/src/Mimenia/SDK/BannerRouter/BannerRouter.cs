using System.Collections.Generic;
using Mimenia.SDK.Networking;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.BannerRouter
{
    /// <summary>
    /// Routes the game's banners. The facts the maker's server would pick banners by are kept here
    /// (nothing is sent); a banner click opens the banner's link.
    /// </summary>
    public static class BannerRouter
    {
        public static readonly Dictionary<RouterEvent, string> Events = new Dictionary<RouterEvent, string>();

        public static void SetEvent(RouterEvent _event, string _value)
        {
            Events[_event] = _value;
        }

        public static void click(LoadedFile _file)
        {
            string url = _file.GetValue(FileParam.URL);
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("Banner without a link: " + _file.GetValue(FileParam.DESCR));
                return;
            }
            NativeTools.OpenURL(url);
        }
    }
}
