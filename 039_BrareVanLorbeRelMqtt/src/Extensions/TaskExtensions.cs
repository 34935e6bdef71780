using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Mqtt.Extensions;

internal static class TaskExtensions
{
    /// <summary>
    /// Fire-and-forget safety wrapper that ensures exceptions from async void fire-and-forget calls
    /// don't crash the application. Logs any unhandled exceptions if a logger is provided.
    /// </summary>
    /// <param name="task">The task to wrap for safe fire-and-forget execution.</param>
    /// <param name="logger">Optional logger to record any exceptions.</param>
    public static async void SafeIgnore(this Task task, ILogger? logger = null)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // With no logger the exception is swallowed silently.
            logger?.LogError(ex, "Unhandled exception in fire-and-forget task.");
        }
    }
}
