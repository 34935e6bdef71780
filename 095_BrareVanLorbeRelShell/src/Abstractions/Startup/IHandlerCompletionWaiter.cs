/*
 * Lets one caller await a Guid-keyed signal until another caller releases it.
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
