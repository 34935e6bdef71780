/*
 * After startup, deletes cached notification images older than seven days from the cache root. The
 * work runs on a background task, so startup does not wait for it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.BrazeNotifications.ImageCache;

internal sealed class NotificationImageCacheCleaner : IAfterStartup
{
    private static readonly TimeSpan _maxAge = TimeSpan.FromDays(7);
    private readonly INotificationImageCachePaths _cachePaths;
    private readonly ILogger<NotificationImageCacheCleaner> _logger;

    public NotificationImageCacheCleaner(INotificationImageCachePaths cachePaths, ILogger<NotificationImageCacheCleaner> logger)
    {
        _cachePaths = cachePaths;
        _logger = logger;
    }

    public Task OnAfterStartup()
    {
        Task.Run(Purge).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    internal void Purge()
    {
        // A missing root means nothing was cached yet, so there is nothing to do.
        if (!Directory.Exists(_cachePaths.Root))
        {
            return;
        }

        // Age is judged by last write time in UTC; e.g. a file written eight days ago falls before
        // the cutoff and is deleted.
        var cutoff = DateTime.UtcNow - _maxAge;
        // Only top-level files are enumerated; subfolders are left alone.
        foreach (var file in Directory.EnumerateFiles(_cachePaths.Root))
        {
            try
            {
                if (File.GetLastWriteTimeUtc(file) < cutoff)
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                // Cleanup is opportunistic; never break startup over one bad entry.
                _logger.LogWarning(ex, "Skipped pruning cached notification image {File}.", file);
            }
        }
    }
}
