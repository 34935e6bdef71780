/*
 * Keeps the live kill switch in line with the stored settings. It reacts to service startup,
 * settings updates, pause and unpause, Meshnet turning on, and VPN status changes. Every path ends
 * in UpdateKillSwitch, which rereads the settings unless they are passed in. It then either blocks
 * the internet with the whitelisted app paths and adapters, or reopens it through LeakBlock and
 * the kill switch manager. The whitelisted adapters depend on the VPN configuration for the
 * current connection type, when one is known.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Service;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Contracts.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using System.Threading;
using LorbeRel.Service.Contracts.IPC;
using LorbeRel.Shared;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using VpnState = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState;

namespace LorbeRel.Service.InternetKillSwitch;
/// <summary>
/// Handles KillSwitch events
/// </summary>
public class InternetKillSwitchSettingsManager : IInternetKillSwitchSettingsManager, IAfterInit, IEventHandler<MeshnetStateEvent>
{
    private readonly ILogger _log;
    private readonly ILeakGuard _leakGuard;
    private readonly IInternetKillSwitchManager _internetKillSwitchManager;
    private readonly ISettingsManager _settingsManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IWhitelistedAppsProvider _whitelistedAppProvider;
    private readonly IVpnConfigProvider _vpnConfigProvider;
    private readonly IWhitelistAdaptersProvider _whitelistAdaptersProvider;

    public InternetKillSwitchSettingsManager(IInternetKillSwitchManager internetKillSwitchManager,
        ISettingsManager settingsManager,
        IVpnConnectionManager vpnConnectionManager,
        IWhitelistedAppsProvider whiteListedAppsProvider,
        IVpnConfigProvider vpnConfigProvider,
        IWhitelistAdaptersProvider whitelistAdaptersProvider,
        ILogger<InternetKillSwitchSettingsManager> log,
        ILeakGuard leakGuard)
    {
        _log = log;
        _leakGuard = leakGuard;
        _internetKillSwitchManager = internetKillSwitchManager;
        _settingsManager = settingsManager;
        _vpnConnectionManager = vpnConnectionManager;
        _whitelistedAppProvider = whiteListedAppsProvider;
        _vpnConfigProvider = vpnConfigProvider;
        _whitelistAdaptersProvider = whitelistAdaptersProvider;
    }

    public async Task OnAfterInit()
    {
        await UpdateKillSwitch(InternetKillSwitchOperationSource.OnAfterInit).ConfigureAwait(false);
        // The handler is attached after the first update has been awaited, so VPN-driven updates
        // only start once the startup state is applied.
        _vpnConnectionManager.StatusChanged += UpdateKillSwitchOnVpnStatusChange;
    }

    public async Task SetInternetKillSwitch(InternetKillSwitchSettings settings)
    {
        // Merges the user's apps with the provider's apps and the service's own executable. Union
        // drops entries that WhitelistedApp's default equality treats as equal. The passed
        // settings object is changed in place before it is saved.
        settings.WhitelistedApps = settings.WhitelistedApps.Union(
            _whitelistedAppProvider.GetWhitelistedApps()
                .Append(AppConfig.LorbeRelServiceExecutablePath)
                .Select(path => new WhitelistedApp(path)))
            .ToArray();

        // Saved first, then applied with the same object and forced, so an already-active kill
        // switch picks up the new whitelist.
        await _settingsManager.SetInternetKillSwitchSettings(settings).ConfigureAwait(false);
        await UpdateKillSwitch(InternetKillSwitchOperationSource.SettingsUpdate, forceUpdate: true, settings: settings).ConfigureAwait(false);
    }

    public Task PauseKillSwitch()
    {
        _log.LogInformation("Pausing internet kill switch");
        // Pausing opens the internet but leaves the stored settings unchanged, which lets Unpause
        // reapply them.
        _internetKillSwitchManager.EnableInternet(InternetKillSwitchOperationSource.Pause);
        return Task.CompletedTask;
    }

    public async Task UnpauseKillSwitch()
    {
        _log.LogInformation("Unpausing internet kill switch");
        // Rereads the stored settings without forcing. After a pause the kill switch is off, so it
        // is applied again.
        await UpdateKillSwitch(InternetKillSwitchOperationSource.Pause).ConfigureAwait(false);
    }

    public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // Only Meshnet turning on triggers a forced reapply. Every other state is ignored.
        if (notification.State != MeshnetState.On)
        {
            return;
        }
        await UpdateKillSwitch(InternetKillSwitchOperationSource.MeshnetStateChange, forceUpdate: true);
    }

    /// <summary>
    /// This async void event handler catches everything, because an exception escaping an async
    /// void method is not returned to the event raiser.
    /// </summary>
    private async void UpdateKillSwitchOnVpnStatusChange(object? sender, VpnStatusChangedEventArgs e)
    {
        try
        {
            await UpdateKillSwitchOnVpnStatusChange(e.Status);
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "Error while handling VPN connection state change.");
        }
    }

    private async Task UpdateKillSwitchOnVpnStatusChange(VpnStatus vpnStatus)
    {
        // The status or its connection may be missing; Connection throws unless HasConnectionValue
        // is set, so that flag is checked first.
        _log.LogInformation("Reapply killswitch event received. Current adapter: {connectionVpnType}, connection state: {state}.",
                            vpnStatus?.HasConnectionValue == true ? vpnStatus.Connection.ConnectionVpnType : null, vpnStatus?.State);

        // The settings are read once and passed down, so UpdateKillSwitch does not reread them.
        var config = _settingsManager.GetInternetKillSwitchSettings();

        // A null status or any state other than the three below does nothing.
        switch (vpnStatus?.State)
        {
            case VpnState.Disconnected:
                _log.LogInformation("Reapply KillSwitch for AllowIncomingConnection false on disconnect");
                // On disconnect the kill switch is reapplied with incoming connections disallowed.
                // connectionStatusChanging stops a disabled kill switch from also turning
                // LeakBlock off.
                await UpdateKillSwitch(
                        source: InternetKillSwitchOperationSource.VpnConnectionStateChange,
                        forceUpdate: true,
                        config,
                        disableAllowIncomingConnection: true,
                        connectionStatusChanging: true);
                break;
            case VpnState.Connected:
            case VpnState.Connecting:
                _log.LogInformation("Reapply KillSwitch for {connectionVpnType} adapter",
                    vpnStatus.Connection.ConnectionVpnType);
                // Connected forces a reapply, while Connecting only applies it if it is not
                // already active. Incoming connections then follow the stored setting.
                await UpdateKillSwitch(
                        source: InternetKillSwitchOperationSource.VpnConnectionStateChange,
                        forceUpdate: vpnStatus.State == VpnState.Connected,
                        settings: config,
                        disableAllowIncomingConnection: false,
                        connectionStatusChanging: true);
                break;
        }
    }

    private async Task UpdateKillSwitch(InternetKillSwitchOperationSource source,
        bool forceUpdate = false,
        InternetKillSwitchSettings? settings = null,
        bool disableAllowIncomingConnection = false,
        bool connectionStatusChanging = false)
    {
        // A null argument means the stored settings are used.
        settings ??= _settingsManager.GetInternetKillSwitchSettings();
        _log.LogInformation("KillSwitch is {mode}",
            settings.IsEnabled ? "enabled" : "disabled");

        if (KsEnabled(settings))
        {
            await DisableInternetAccess(settings, forceUpdate, disableAllowIncomingConnection, source);
        }
        else
        {
            // With the kill switch off, LeakBlock may be lifted first, then the kill switch
            // manager reopens the internet.
            EnableInternetAccessViaLeakBlock(connectionStatusChanging);
            EnableInternetAccessViaKillSwitch(source);
        }
    }

    private static bool KsEnabled(InternetKillSwitchSettings settings)
        => settings.IsEnabled;

    private async Task DisableInternetAccess(InternetKillSwitchSettings settings, bool forceUpdate,
        bool disableAllowIncomingConnection, InternetKillSwitchOperationSource source)
    {
        // Adapters are resolved before the app paths. A failure here yields an empty adapter list
        // rather than an exception.
        var interfaces = await GetWhitelistedInterfaces().ConfigureAwait(false);
        // Only the paths are passed on. A null WhitelistedApps array throws ArgumentNullException.
        var apps = Array.ConvertAll(settings.WhitelistedApps, el => el.Path);

        _log.LogInformation("Disabling internet. Whitelisted apps: {Apps}. Whitelisted Adapter: {Adapters}",
            apps, interfaces.SelectToArray(itf => itf.Description));

        _internetKillSwitchManager.DisableInternet(apps, interfaces,
            forceUpdate, disableAllowIncomingConnection, source);
    }

    private async Task<NetworkInterface[]> GetWhitelistedInterfaces()
    {
        try
        {
            // Without connection info the provider's defaults are used. Otherwise the adapters
            // come from the VPN config for the current connection type.
            if (!_vpnConnectionManager.VpnStatus.HasConnectionValue)
            {
                _log.LogInformation("VpnConnectionManager has no state information, attempting to fetch defaults...");
                return await _whitelistAdaptersProvider.GetWhitelistedInterfaces().ConfigureAwait(false);
            }

            var vpnConfig = _vpnConfigProvider.Get(_vpnConnectionManager.VpnStatus.Connection.ConnectionVpnType);
            return await _whitelistAdaptersProvider.GetWhitelistedInterfaces(vpnConfig).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _log.LogWarning(exception,
                "Failed to retrieve network adapters to retrieve, returning no adapters to whitelist.");
            // The kill switch is still applied, just with no adapters whitelisted.
            return Array.Empty<NetworkInterface>();
        }
    }

    private void EnableInternetAccessViaLeakBlock(bool connectionStatusChanging)
    {
        // LeakBlock is lifted only when the VPN reports Disconnected and the call did not come
        // from a status change. A settings update while disconnected lifts it. A disconnect event
        // does not.
        if (_vpnConnectionManager.VpnStatus.State != VpnState.Disconnected || connectionStatusChanging)
        {
            return;
        }

        _log.LogInformation("Enabling internet by disabling LeakBlock");
        _leakGuard.DisableNDivertLeakBlock();
    }

    private void EnableInternetAccessViaKillSwitch(InternetKillSwitchOperationSource source)
    {
        _log.LogInformation("Enabling internet via KillSwitch");
        _internetKillSwitchManager.EnableInternet(source);
    }
}
