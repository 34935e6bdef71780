/*
 * Exposes Root, the base directory path for cached notification images.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.ImageCache;

internal interface INotificationImageCachePaths
{
    string Root { get; }
}
