/*
 * Downloads a remote image and returns a Uri pointing to its local copy, and the download can be
 * cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.BrazeNotifications.ImageCache;

internal interface INotificationImageDownloader
{
    Task<Uri> DownloadLocalCopyAsync(Uri remoteUrl, CancellationToken ct);
}
