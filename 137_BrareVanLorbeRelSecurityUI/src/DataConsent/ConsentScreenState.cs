/*
 * Tracks whether the consent screen has finished and lets callers wait for that. Wait and Release
 * share one lock, so a waiter either sees Shown already true and gets a completed task, or
 * registers with the completion waiter before Release can set the flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace BrareVan.LorbeRel.Security.UI.DataConsent;

internal class ConsentScreenState : IConsentScreenState
{
    /// <summary>
    /// The id is static, so every instance uses the same wait key in the completion waiter.
    /// </summary>
    private static readonly Guid _waitId = Guid.NewGuid();
    private readonly IHandlerCompletionWaiter _completionWaiter;
    private readonly object _lock = new();

    public bool Shown { get; private set; }

    public ConsentScreenState(IHandlerCompletionWaiter completionWaiter)
    {
        _completionWaiter = completionWaiter;
    }

    public Task Wait(CancellationToken ct)
    {
        lock (_lock)
        {
            return Shown ?
                Task.CompletedTask :
                _completionWaiter.Wait(_waitId, ct);
        }
    }

    public void Release()
    {
        lock (_lock)
        {
            Shown = true;
            _completionWaiter.Release(_waitId);
        }
    }
}
