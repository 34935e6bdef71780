using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Common.Extensions;

public static class TaskExtensions
{
    /// <summary>
    /// Swallows the exception thrown in a task that doesn't get awaited.
    /// </summary>
    [Obsolete("Use SafeIgnore(this Task task, ILogger logger) instead")]
    public static async void SafeIgnore(this Task task, ILogger? logger, Action<Exception?> onError)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger?.LogError(ex, "Exception in a discarded task");
            onError(ex);
        }
    }

    [Obsolete("Use SafeIgnore(this Task task, ILogger logger) instead")]
    public static async void SafeIgnore(this Task task)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Swallows the exception thrown in a task that doesn't get awaited.
    /// </summary>
    public static async void SafeIgnore(this Task task, ILogger? logger)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Logged only when a logger is given; otherwise the exception is silently dropped.
            logger?.LogError(ex, "Exception in a discarded task");
        }
    }
}
