/*
 * Contract for running callbacks through a dispatcher: an access check, a blocking Invoke marked
 * obsolete, a fire-and-forget BeginInvoke, and awaitable InvokeAsync overloads with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

public interface IDispatcher
{
    bool CheckAccess();

    [Obsolete("Use one of the other, non-blocking methods")]
    void Invoke(Action callback);

    void BeginInvoke(Action callback);

    Task InvokeAsync(Func<Task> callback, CancellationToken ct);

    Task<T> InvokeAsync<T>(Func<Task<T>> callback, CancellationToken ct);
}
