/*
 * Awaits a task and swallows any exception, letting callers fire and forget it.
 */
using System.Threading.Tasks;

namespace BrareVan.Liberation.Shared;

internal static class TaskExtensions
{
    public static async void SafeIgnore(this Task task)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch
        {
        }
    }
}
