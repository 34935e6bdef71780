/*
 * Registers command handlers that stop a service or change its start type, acting only on names in
 * a fixed allow list and logging a warning for any other name. Handlers are added in the
 * constructor and removed in Dispose, so commands are served only while this instance is alive and
 * undisposed.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;

namespace LorbeRel.Service.Lifetime;

using LorbeRel.Service.Contracts.Lifetime;

internal sealed class ServiceLifetimeHandler : IDisposable
{
    /// <summary>
    /// Names are matched case-insensitively, so "LORBEREL-SERVICE" also passes.
    /// </summary>
    private static readonly string[] _whitelistedServices = { "PelmeVikService", "lorberel-service" };

    private readonly ICommandTarget _commandTarget;
    private readonly ILogger<ServiceLifetimeHandler> _logger;

    public ServiceLifetimeHandler(ICommandTarget commandTarget, ILogger<ServiceLifetimeHandler> logger)
    {
        _commandTarget = commandTarget;
        _logger = logger;

        _commandTarget.Add<StopService>(StopService);
        _commandTarget.Add<ChangeServiceStart>(ChangeServiceStart);
    }

    private Task ChangeServiceStart(ChangeServiceStart arg, CancellationToken ct)
    {
        if (_whitelistedServices.Contains(arg.Name, StringComparer.OrdinalIgnoreCase))
        {
            _logger.LogDebug("Changing service {Name} autostart to {Value}", arg.Name, arg.Enabled);
            // Enabled is forwarded as the new autostart setting; the token is not observed and the
            // change runs synchronously before the completed task is returned.
            ServiceInstaller.ChangeStartType(arg.Name, arg.Enabled);
        }
        else
        {
            _logger.LogWarning("Invalid service name, ignoring");
        }

        return Task.CompletedTask;
    }

    private Task StopService(StopService arg, CancellationToken ct)
    {
        if (_whitelistedServices.Contains(arg.Name, StringComparer.OrdinalIgnoreCase))
        {
            _logger.LogDebug("Stopping service {Name}", arg.Name);
            ServiceInstaller.StopService(arg.Name);
        }
        else
        {
            _logger.LogWarning("Invalid service name, ignoring");
        }

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _commandTarget.Remove<StopService>();
        _commandTarget.Remove<ChangeServiceStart>();
    }
}
