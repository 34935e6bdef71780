/*
 * A Meshnet start demander for post-quantum cryptography, which must be turned off for Meshnet to
 * start. QueryDemandApplies checks, in order, the feature config, the stored post-quantum setting
 * and the current VPN state. It decides whether only the setting must be disabled, or whether an
 * active ValsaLia tunnel must also be reconnected. AgreeWithDemand re-runs the query and carries
 * out whichever action it returns. DisagreeWithDemand does nothing.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models.Demander;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Service.Contracts.Models.Settings;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;

internal class MeshnetPostQuantumDemander : IMeshnetStartDemander
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IEventFacade _eventFacade;
    private readonly IKillSwitchSuspendService _killSwitchSuspendService;
    private readonly IMeshnetLeakGuardManager _meshnetLeakGuardManager;
    private readonly IConnectionSettingsManager _connectionSettingsManager;
    private readonly ILogger<MeshnetPostQuantumDemander> _logger;

    public MeshnetPostQuantumDemander(IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IVpnConnectionStateService vpnConnectionStateService,
        IConnectionConfigFacade connectionFlowConfigStore,
        IEventFacade eventFacade,
        IKillSwitchSuspendService killSwitchSuspendService,
        IMeshnetLeakGuardManager meshnetLeakGuardManager,
        IConnectionSettingsManager connectionSettingsManager,
        ILogger<MeshnetPostQuantumDemander> logger)
    {
        _featureConfig = featureConfig;
        _vpnConnectionStateService = vpnConnectionStateService;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _eventFacade = eventFacade;
        _killSwitchSuspendService = killSwitchSuspendService;
        _meshnetLeakGuardManager = meshnetLeakGuardManager;
        _connectionSettingsManager = connectionSettingsManager;
        _logger = logger;
    }

    /// <summary>
    /// Declining requires no clean-up here, so the task is already completed.
    /// </summary>
    public Task DisagreeWithDemand() => Task.CompletedTask;

    public int Priority => 2;

    public async Task<MeshnetDemandType> QueryDemandApplies()
    {
        if (!_featureConfig.CurrentValue.PostQuantumCryptographyEnabled)
        {
            _logger.LogInformation("Post-Quantum feature config disabled - ignoring demander");
            return MeshnetDemandType.None;
        }

        bool enabled = await _connectionFlowConfigStore.GetPostQuantumCryptographyEnabled();

        if (!enabled)
        {
            _logger.LogInformation("Post-Quantum feature disabled - ignoring demander");
            return MeshnetDemandType.None;
        }

        // The connection state is read once. Both the disconnected check and the protocol check
        // use this same snapshot.
        VpnConnectionState currentState = _vpnConnectionStateService.CurrentState;

        // With no connection, only the setting needs to change. No reconnect is involved.
        if (currentState.IsDisconnected())
        {
            _logger.LogInformation("Post-Quantum feature enabled, need to disable");
            return MeshnetDemandType.DisablePostQuantum;
        }

        // Only an active ValsaLia tunnel needs a reconnect to pick up the changed setting;
        // other protocols get only the setting change.
        bool isProtocolValsaLia = currentState.IsValsaLiaVPNServerActive();

        // The {0} placeholder is filled positionally with the chosen action text.
        _logger.LogInformation("Post-Quantum feature enabled, need to {0}", isProtocolValsaLia ? "disable and reconnect" : "disable");
        return isProtocolValsaLia ?
            MeshnetDemandType.DisablePostQuantumAndReconnect :
            MeshnetDemandType.DisablePostQuantum;
    }

    public async Task<MeshnetDemandType> AgreeWithDemand()
    {
        // The demand is re-evaluated when the user agrees, so the action matches the current
        // state. A result of None matches no case, and nothing is changed.
        var demandType = await QueryDemandApplies();
        switch (demandType)
        {
            case MeshnetDemandType.DisablePostQuantum:
                await DisablePostQuantum().ConfigureAwait(false);
                break;

            case MeshnetDemandType.DisablePostQuantumAndReconnect:
                // The setting is disabled before the reconnect sequence starts, so the new
                // connection is made with post-quantum already off.
                await DisablePostQuantum().ConfigureAwait(false);
                await ReconnectToVpn();
                break;
        }

        return MeshnetDemandType.None;
    }

    private async Task DisablePostQuantum() =>
        await _connectionSettingsManager.SetPostQuantumCryptographyEnabled(false).ConfigureAwait(false);

    /// <summary>
    /// Reconnects to pick up the setting. The Meshnet leak guard is enabled, the kill switch is
    /// paused for the next disconnect, and auto-connect is marked suspended. Each step is awaited
    /// before the disconnect request is published. A connect-after-enabling-mesh event follows
    /// last.
    /// </summary>
    private async Task ReconnectToVpn()
    {
        await _meshnetLeakGuardManager.EnableMeshnetLeakGuard();

        await _killSwitchSuspendService.PauseForNextDisconnect();

        await _eventFacade.Publish(new AutoConnectSuspendedStateChanged(true));

        // The disconnect is tagged with the Cancellation origin for analytics.
        await _eventFacade.Publish(new LegacyDisconnectRequested(new DisconnectAnalyticsData
        {
            Origin = DisconnectOrigin.Cancellation
        }));

        await _eventFacade.Publish(new MeshnetConnectAfterEnablingMesh());
    }
}
