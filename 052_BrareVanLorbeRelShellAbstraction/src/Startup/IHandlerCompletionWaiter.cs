/*
 * Lets callers await completion for a Guid id and release the wait with the same id, with
 * cancellation on the wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Startup;

public interface IHandlerCompletionWaiter
{
    Task Wait(Guid id, CancellationToken ct);

    void Release(Guid id);
}
