/*
 * PropagateExceptions awaits a task so that its exception reaches the caller. SafeIgnore is async
 * void and logs, without rethrowing, any failure of a task that nobody awaits.
 */
using Microsoft.Extensions.Logging;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class TaskExtensions
{
    public static async Task PropagateExceptions(this Task whenAll) => await whenAll.ConfigureAwait(false);

    public static async void SafeIgnore(this Task task, ILogger? logger)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception error)
        {
            logger?.LogError(error, "Exception in a discarded task");
        }
    }
}
