/*
 * Runs a task fire-and-forget, throwing away any exception it raises.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Shared;

internal static class TaskExtensions
{
    public static async void SafeIgnore(this Task task)
    {
        try
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context.
            await task.ConfigureAwait(false);
        }
        catch
        {
        }
    }
}
