/*
 * Publishes the service lifecycle to the state registry: Starting plus the entry assembly version
 * before startup, Started after startup and Stopping before shutdown. Before startup it also
 * registers this process's short name for PID state monitoring.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.Processes;
using LorbeRel.Service.Contracts.States;

namespace LorbeRel.Service.Lifetime;

internal class StatesNotification : IBeforeStartup, IAfterStartup, IBeforeShutdown
{
    private readonly IAssemblyVersion _assemblyVersion;
    private readonly ILogger<StatesNotification> _log;
    private readonly IStateRegistry _stateRegistry;
    private readonly IPidStateMonitoring _pidStateMonitoring;

    public StatesNotification(IStateRegistry stateRegistry, IPidStateMonitoring pidStateMonitoring, ILogger<StatesNotification> log, IAssemblyVersion assemblyVersion)
    {
        _log = log;
        _stateRegistry = stateRegistry;
        _pidStateMonitoring = pidStateMonitoring;
        _assemblyVersion = assemblyVersion;
    }

    public Task OnBeforeStartup()
    {
        // Failures are logged and swallowed so startup continues, but a throw skips the later
        // steps, e.g. a failing version lookup leaves the lifetime at Starting with no version
        // written.
        try
        {
            // Registers this process as svc, passing tp and app as the related short names.
            _pidStateMonitoring.SetAppShortName("svc", new string[] { "tp", "app" });

            _stateRegistry.SetValue("vpn.service.lifetime", ServiceLifetime.Starting, true);

            var version = _assemblyVersion.EntryAssemblyVersion();
            _stateRegistry.Set("vpn.service.version", version, true);
        }
        catch (Exception exc)
        {
            _log.LogError(exc, "Cannot notify participants that it is starting.");
        }

        return Task.CompletedTask;
    }

    public Task OnAfterStartup()
    {
        // Unlike the startup step, these writes are not wrapped, so a registry failure propagates
        // to the caller.
        _stateRegistry.SetValue("vpn.service.lifetime", ServiceLifetime.Started, true);

        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        _stateRegistry.SetValue("vpn.service.lifetime", ServiceLifetime.Stopping, true);

        return Task.CompletedTask;
    }
}
