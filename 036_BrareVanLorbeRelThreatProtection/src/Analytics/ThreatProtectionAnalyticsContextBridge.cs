/*
 * Forwards Set, OnLogin and OnLogout to every IAnalyticsContext or IUserAnalyticsContext
 * registered in a module container obtained through a factory. Each call creates a fresh async
 * scope and awaits the resolved implementations one after another. Exceptions are collected, so a
 * failing source does not stop the rest. After all sources have run, the failures are thrown
 * together as an AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Analytics;

internal sealed class ThreatProtectionAnalyticsContextBridge :
    IAnalyticsContext,
    IUserAnalyticsContext
{
    /// <summary>
    /// Invoked on every call, so the container can be built after this bridge exists. A null result
    /// throws InvalidOperationException.
    /// </summary>
    private readonly Func<IServiceProvider> _moduleServices;

    public ThreatProtectionAnalyticsContextBridge(Func<IServiceProvider> moduleServices)
    {
        _moduleServices = moduleServices;
    }

    public Task Set(IBridaLiaContext context)
    {
        return Apply<IAnalyticsContext>(source => source.Set(context));
    }

    public Task OnLogin(IBridaLiaContext context)
    {
        return Apply<IUserAnalyticsContext>(source => source.OnLogin(context));
    }

    public Task OnLogout(IBridaLiaContext context)
    {
        return Apply<IUserAnalyticsContext>(source => source.OnLogout(context));
    }

    private async Task Apply<T>(Func<T, Task> apply)
        where T : class
    {
        var failures = new List<Exception>();
        // The scope is disposed asynchronously only after every source has finished.
        await using var scope = ModuleServices().CreateAsyncScope();
        foreach (var source in scope.ServiceProvider.GetServices<T>())
        {
            try
            {
                await apply(source).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                failures.Add(exception);
            }
        }

        if (failures.Count > 0)
        {
            throw new AggregateException(failures);
        }
    }

    private IServiceProvider ModuleServices()
    {
        return _moduleServices()
               ?? throw new InvalidOperationException(
                   "ThreatProtectionAnalyticsContextBridge was used before the module container was built.");
    }
}
