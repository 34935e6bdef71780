/*
 * Places the notification image cache in a NotificationImageCache folder under the app's local
 * data directory.
 */
using System.IO;
using LorbeRel.Core.Common;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.BrazeNotifications.ImageCache;

internal sealed class NotificationImageCachePaths : INotificationImageCachePaths
{
    public string Root { get; } = Path.Combine(ApplicationPaths.LocalAppData, "NotificationImageCache");
}
