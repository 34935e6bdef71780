using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

/// <summary>
/// The TP settings store writes through the LorbeRel service's pipe, so it is ready once that
/// server is up. Work asked for before then waits; a later action under the same name replaces
/// a pending one.
/// </summary>
internal sealed class TpSettingsStoreReadiness(IStateRegistry registry, ILogger<TpSettingsStoreReadiness> logger) : ITpSettingsStoreReadiness
{
    private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);
    private readonly ConcurrentDictionary<string, Func<Task>> _pending = new();
    private int _waiting;

    public bool IsReady => ReadinessPolicy.LorbeRelServiceUp.IsMet(registry);

    public void WhenReady(string name, Func<Task> action)
    {
        _pending[name] = action;
        if (Interlocked.Exchange(ref _waiting, 1) == 0)
        {
            _ = RunWhenReady();
        }
    }

    private async Task RunWhenReady()
    {
        while (!IsReady)
        {
            await Task.Delay(PollInterval).ConfigureAwait(false);
        }

        Interlocked.Exchange(ref _waiting, 0);
        foreach (var name in _pending.Keys)
        {
            if (!_pending.TryRemove(name, out var action))
            {
                continue;
            }

            try
            {
                await action().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Deferred settings write {Name} failed", name);
            }
        }
    }
}
