/*
 * ForEach runs an action on each item; SafeIgnore awaits a task and swallows any exception it
 * throws.
 */
namespace ThreatProtectionService.Core.Extensions;

public static class CollectionExtension
{
    public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
    {
        foreach (var item in collection)
        {
            action(item);
        }
    }

    /// <summary>
    /// Because the method is async void, callers cannot await it and resume as soon as the task is
    /// pending.
    /// </summary>
    public static async void SafeIgnore(this Task task, bool continueOnCapturedContext = false)
    {
        try
        {
            await task.ConfigureAwait(continueOnCapturedContext);
        }
        catch (Exception)
        { }
    }
}
