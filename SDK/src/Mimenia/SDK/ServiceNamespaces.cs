// Namespaces that files import (UIMainInterface, UIChristmasTreeItem, ClickerSavedata)
// without calling anything in them: analytics go through Mimenia.SDK.Plugins (Statistics,
// MimeniaAnalytics), notifications through Plugins.PushNotifications, Facebook through
// Mimenia.SDK.SocialPlatforms.SocialManager.
namespace Mimenia.SDK.Analytics
{
}

namespace Mimenia.SDK.Log
{
}

namespace Mimenia.SDK.Notifications
{
}

namespace Mimenia.SDK.Social
{
}
