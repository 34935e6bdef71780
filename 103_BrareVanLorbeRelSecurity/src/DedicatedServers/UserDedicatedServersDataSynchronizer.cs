/*
 * Publishes DedicatedServerListUpdated when the user or user status changes while dedicated
 * servers are enabled, and whenever the AreDedicatedServersEnabled feature-config flag flips.
 * OnBeforeStartup must run first: it records the flag's current value and subscribes to config
 * changes, and Dispose removes that subscription. All publishes are fire-and-forget.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Security.DedicatedServers;

public class UserDedicatedServersDataSynchronizer(
    IEventFacade eventFacade,
    ILogger<UserDedicatedServersDataSynchronizer> logger,
    IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
    : IOnUserStatusChange,
        IOnUserChange,
        IBeforeStartup,
        IDisposable
{
    /// <summary>
    /// Last flag value seen, compared in OnFcChange to detect a real flip.
    /// </summary>
    private bool _lastKnownAreDedicatedServersEnabledFc;
    private IDisposable? _fcChangeListener;

    public Task OnBeforeStartup()
    {
        _lastKnownAreDedicatedServersEnabledFc = featureConfig.CurrentValue.AreDedicatedServersEnabled;
        _fcChangeListener = featureConfig.OnChange(OnFcChange);
        return Task.CompletedTask;
    }

    public Task OnUserStatusChanged(User notification, CancellationToken ct)
    {
        TryUpdateDedicatedServers(ct);
        return Task.CompletedTask;
    }

    public Task OnUserChanged(User notification, CancellationToken ct)
    {
        TryUpdateDedicatedServers(ct);
        return Task.CompletedTask;
    }

    private void OnFcChange(ConnectionFeatureConfig fc)
    {
        // Reads CurrentValue rather than the passed config, and a reload that leaves the flag
        // unchanged publishes nothing. Example: false at startup, then a reload with true
        // publishes and stores true; a later switch back to false publishes again.
        if (_lastKnownAreDedicatedServersEnabledFc == featureConfig.CurrentValue.AreDedicatedServersEnabled)
        {
            return;
        }

        _lastKnownAreDedicatedServersEnabledFc = featureConfig.CurrentValue.AreDedicatedServersEnabled;
        logger.LogDebug("Starting dedicated server data update due to FC change");
        eventFacade.PublishAndForget(new DedicatedServerListUpdated(), CancellationToken.None);
    }

    private void TryUpdateDedicatedServers(CancellationToken ct = default)
    {
        // User-driven updates are skipped entirely while the flag is off.
        if (!featureConfig.CurrentValue.AreDedicatedServersEnabled)
        {
            return;
        }

        logger.LogDebug("Starting dedicated server data update due to user status change");
        eventFacade.PublishAndForget(new DedicatedServerListUpdated(), ct);
    }

    public void Dispose()
    {
        _fcChangeListener?.Dispose();
    }
}
