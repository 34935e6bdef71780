namespace BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

/// <summary>
/// Extension methods for <see cref="IDispatcher"/> to simplify task execution on the main thread.
/// </summary>
public static class DispatcherExtensions
{
    /// <summary>
    /// Executes the specified asynchronous action on the main thread.
    /// </summary>
    /// <param name="dispatcher">The dispatcher instance used for executing the action on the main thread.</param>
    /// <param name="callback">The asynchronous action to be executed.</param>
    /// <returns>A task representing the asynchronous execution of the action.</returns>
    public static Task InvokeAsync(this IDispatcher dispatcher, Func<Task> callback)
    {
        // With CancellationToken.None, the work cannot be cancelled through this overload once it
        // is queued.
        return dispatcher.InvokeAsync(callback, CancellationToken.None);
    }

    /// <summary>
    /// Executes the specified synchronous action on the main thread.
    /// </summary>
    /// <param name="dispatcher">The dispatcher instance used for executing the action on the main thread.</param>
    /// <param name="callback">The synchronous action to be executed.</param>
    /// <returns>A task representing the asynchronous execution of the action.</returns>
    public static Task InvokeAsync(this IDispatcher dispatcher, Action callback)
    {
        return dispatcher.InvokeAsync(() =>
        {
            // An exception thrown here escapes the lambda before any task is returned, so the
            // dispatcher's overload decides how it is reported.
            callback();
            // The action has finished once this line runs, so the returned task only reports
            // completion.
            return Task.CompletedTask;
        }, CancellationToken.None);
    }
}
