using UnityEngine;

namespace Mimenia.SDK.BannerRouter
{
    /// <summary>
    /// Fixed settings for banner status polling.
    /// </summary>
    public static class BannerRouterConfig
    {
        // Будет использоваться для опросов статусов баннеров.
        public static readonly string serverURL = "http://content.example/content/";

        // Папка на сервере.
        // В ней будут содержаться папки bannerID.
        public static readonly string folderName = "twist";

    }
}
