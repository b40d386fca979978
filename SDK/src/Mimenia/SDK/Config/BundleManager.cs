using System;
using UnityEngine;

namespace Mimenia.SDK.Config
{
    /// <summary>
    /// Store settings of this build.
    /// </summary>
    public static class BundleManager
    {
        /// <summary>
        /// The store's licence key for receipt checks. It is not part of the sources, so receipts
        /// cannot be checked against it.
        /// </summary>
        public static readonly string publicMarketKey = string.Empty;

        public static PlatformTypes platform
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return PlatformTypes.ANDROID;
                    case RuntimePlatform.IPhonePlayer:
                        return PlatformTypes.IOS;
                    default:
                        return PlatformTypes.STANDALONE;
                }
            }
        }

        /// <summary>
        /// The game's page in its store, where the player can rate it.
        /// </summary>
        public static string AppLink()
        {
            switch (platform)
            {
                case PlatformTypes.IOS:
                    return "itms-apps://search.itunes.apple.com/WebObjects/MZSearch.woa/wa/search?media=software&term=" + Uri.EscapeDataString(CurrentBundle.name);
                case PlatformTypes.AMAZON:
                    return "amzn://apps/android?p=" + CurrentBundle.identifier;
                default:
                    return "https://play.google.com/store/apps/details?id=" + CurrentBundle.identifier;
            }
        }
    }
}
