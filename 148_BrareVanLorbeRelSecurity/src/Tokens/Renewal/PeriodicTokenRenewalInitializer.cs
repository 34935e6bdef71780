/*
 * Once startup has finished, schedules the periodic renewer to run at once and then every
 * PeriodicCheckInterval (30 minutes). Disposing this object disposes the injected periodic task.
 */
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal;

internal class PeriodicTokenRenewalInitializer(IPeriodicTask periodicTask, PeriodicTokenRenewer periodicTokenRenewer)
    : IDisposable, IAfterStartup
{
    public Task OnAfterStartup()
    {
        periodicTask.SetInterval(PeriodicRenewalTimes.PeriodicCheckInterval);
        periodicTask.Start(Execute, startImmediately: true);
        return Task.CompletedTask;
    }

    private Task Execute(CancellationToken ct) => periodicTokenRenewer.Execute(ct);

    public void Dispose() => periodicTask.Dispose();
}
