using UnityEngine;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Calls into the device.
    /// </summary>
    public static class NativeTools
    {
        /// <summary>
        /// Opens a link in the device's browser or store app.
        /// </summary>
        public static void OpenURL(string _url)
        {
            Application.OpenURL(_url);
        }
    }
}
