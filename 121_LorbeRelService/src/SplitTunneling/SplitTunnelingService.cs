/*
 * Drives the NDivert split-tunneling driver from VPN connection events, network changes, settings
 * updates and service startup and shutdown. Connection paths cache the latest VPN-assigned IP
 * information and main adapter information in two fields. EnableSplitTunneling builds driver
 * settings only from those cached values, so they must be set before any enable. Reapply paths
 * copy the cache into locals, disable (which clears the cache), then apply again, which restores
 * it. _currentSplitTunnelingStatus records the mode last enabled; when it is Off the disable paths
 * skip the driver call, while startup and shutdown cleanup disable the driver unconditionally.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind;
using LorbeRel.Service.Contracts.Models;
using System;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.SplitTunneling;

public class SplitTunnelingService : ISplitTunnelingService, IAfterStartup, IBeforeShutdown
{
    /// <summary>
    /// Reasons appear only in log and failure messages; they do not change which branch runs.
    /// </summary>
    private enum SplitTunnelingChangeReason
    {
        Connected,
        Disconnected,
        NetworkChanged,
        SettingsChanged,
        Startup,
        Shutdown,
        Reapply
    }

    private readonly ISplitTunnelingSettingsProvider _splitTunnelingSettingsProvider;
    private readonly ISettingsManager _settings;
    private readonly ILogger<SplitTunnelingService> _logger;
    private readonly IVpnAdapterRebindManager _vpnAdapterRebindManager;
    private readonly INDivertSplitTunnelingManager _nDivertSplitTunnelingManager;
    /// <summary>
    /// Set by every apply and cleared by DisableSplitTunneling; when it and _mainAdapterInfoLatest
    /// are both non-null, the code treats the VPN as connected.
    /// </summary>
    private AssignedIpInformation? _assignedIpInformationLatest;
    private NetworkAdapterInformation? _mainAdapterInfoLatest;
    /// <summary>
    /// Mode last enabled successfully; while it is Off, DisableSplitTunneling and
    /// ForceDisableSplitTunneling skip calling Disable on the driver.
    /// </summary>
    private ServiceSplitTunnelingMode _currentSplitTunnelingStatus = ServiceSplitTunnelingMode.Off;

    public SplitTunnelingService(
        ISettingsManager settings,
        INDivertSplitTunnelingManager nDivertSplitTunnelingSplitTunnelingManager,
        ISplitTunnelingSettingsProvider splitTunnelingSettingsProvider,
        ILogger<SplitTunnelingService> logger,
        IVpnAdapterRebindManager vpnAdapterRebindManager)
    {
        _splitTunnelingSettingsProvider = splitTunnelingSettingsProvider;
        _settings = settings;
        _logger = logger;
        _vpnAdapterRebindManager = vpnAdapterRebindManager;
        _nDivertSplitTunnelingManager = nDivertSplitTunnelingSplitTunnelingManager;
    }

    public bool IsActive => _nDivertSplitTunnelingManager.IsEnabled();
    
    public void SetSplitTunnelingSettings(SplitTunnelingSettings settings, string? currentRunningClientApp = null)
    {
        _logger.LogInformation("Updating SplitTunneling settings");

        // Set on the provider before the reapply below, which calls the provider's
        // CreateSplitTunnelingLiberationSettings.
        _splitTunnelingSettingsProvider.CurrentRunningClientApp = currentRunningClientApp;

        _settings.SetSplitTunnelingSettings(settings);

        // Passes the given settings object on, so enabling uses these values rather than
        // re-reading them from the settings manager.
        UpdateSplitTunnelingState(settings, SplitTunnelingChangeReason.SettingsChanged);
    }

    public SplitTunnelingStatus GetSplitTunnelingStatus()
    {
        try
        {
            // The result only feeds the log; any call that returns counts as Running, even when
            // the driver reports split tunneling disabled.
            var isEnabled = _nDivertSplitTunnelingManager.IsEnabled();

            _logger.LogInformation("SplitTunneling is running, status: {Status}", isEnabled ? "enabled" : "disabled");

            return SplitTunnelingStatus.Running;
        }
        catch (NDivertException exception)
        {
            ReportSplitTunnelingFailure("SplitTunneling driver is not installed", exception);
            return SplitTunnelingStatus.Failed;
        }
        catch (Exception exception)
        {
            ReportSplitTunnelingFailure("Service is not running", exception);
            return SplitTunnelingStatus.Disabled;
        }
    }

    public void ApplySplitTunneling(
        AssignedIpInformation assignedIpInformation,
        NetworkAdapterInformation lastMainAdapterInfo)
    {
        // Public entry for a new connection; the caller's adapter info replaces the cache.
        ApplySplitTunneling(assignedIpInformation, lastMainAdapterInfo, SplitTunnelingChangeReason.Connected);
    }

    private void ApplySplitTunneling(
        AssignedIpInformation assignedIpInformation,
        NetworkAdapterInformation lastMainAdapterInfo,
        SplitTunnelingChangeReason changeReason)
    {
        // The cache is updated before the settings check, so even with split tunneling off the
        // latest adapter info is kept for a later settings change to use.
        _assignedIpInformationLatest = assignedIpInformation;
        _mainAdapterInfoLatest = lastMainAdapterInfo;

        // Reads the stored settings, not the caller's; when they are off, the status goes to Off
        // without touching the driver.
        if (IsSplitTunnelingSettingsDisabled())
        {
            _currentSplitTunnelingStatus = ServiceSplitTunnelingMode.Off;
            _logger.LogInformation("SplitTunneling was not turned on, because SplitTunnelingMode is Off, reason for change: {Reason}", changeReason);
            return;
        }

        try
        {
            _logger.LogInformation("Enabling SplitTunneling, reason for change: {Reason}", changeReason);

            EnableSplitTunneling(changeReason);
        }
        catch (Exception exception)
        {
            // Even if enable throws partway through, the status is reset to Off, so later disables
            // skip the driver call.
            _currentSplitTunnelingStatus = ServiceSplitTunnelingMode.Off;
            ReportSplitTunnelingFailure($"Failed to enable SplitTunneling, reason for change: {changeReason}", exception);
        }
    }

    public async Task ReapplySplitTunnelingWithAction(Func<Task> action)
    {
        if (IsSplitTunnelingSettingsDisabled())
        {
            _logger.LogInformation("SplitTunneling was not reapplied, because SplitTunnelingMode is Off, reason for change: {Reason}", SplitTunnelingChangeReason.Reapply);
            _currentSplitTunnelingStatus = ServiceSplitTunnelingMode.Off;
            return;
        }

        // Both cached values are required; without a prior connection there is nothing to reapply.
        if (_assignedIpInformationLatest is null || _mainAdapterInfoLatest is null)
        {
            _logger.LogInformation("SplitTunneling was not reapplied, because adapter information was not found, reason for change: {Reason}", SplitTunnelingChangeReason.Reapply);
            return;
        }

        _logger.LogInformation("Reapplying SplitTunneling, reason for change: {Reason}", SplitTunnelingChangeReason.Reapply);

        // Copied to locals because DisableSplitTunneling below nulls both fields before the action
        // runs.
        var assignedIpInformation = _assignedIpInformationLatest;
        var lastMainAdapterInfo = _mainAdapterInfoLatest;

        DisableSplitTunneling(SplitTunnelingChangeReason.Reapply);

        // The action runs while the driver is disabled; if it throws, the apply below is skipped
        // and the cache stays cleared.
        await action.Invoke();

        ApplySplitTunneling(assignedIpInformation, lastMainAdapterInfo, SplitTunnelingChangeReason.Reapply);
    }

    public void ReapplySplitTunnelingOnNetworkChange(NetworkAdapterInformation mainNetworkAdapterInformation)
    {
        if (IsSplitTunnelingSettingsDisabled())
        {
            _logger.LogInformation("SplitTunneling was not reapplied, because SplitTunnelingMode is Off, reason for change: {Reason}", SplitTunnelingChangeReason.NetworkChanged);
            _currentSplitTunnelingStatus = ServiceSplitTunnelingMode.Off;
            return;
        }

        // Only the VPN-side value is needed from the cache, since the main adapter info comes from
        // the argument; it is read into a local before DisableSplitTunneling clears the field.
        var assignedIpInformation = _assignedIpInformationLatest;
        if (assignedIpInformation is null)
        {
            _logger.LogInformation("SplitTunneling was not reapplied, because VpnAdapterInfoCache was not found, reason for change: {Reason}", SplitTunnelingChangeReason.NetworkChanged);
            return;
        }

        _logger.LogInformation("Reapplying SplitTunneling, reason for change: {Reason}", SplitTunnelingChangeReason.NetworkChanged);

        DisableSplitTunneling(SplitTunnelingChangeReason.NetworkChanged);
        ApplySplitTunneling(
            assignedIpInformation,
            mainNetworkAdapterInformation,
            SplitTunnelingChangeReason.NetworkChanged);
    }

    public void ReapplySplitTunnelingIfInterfaceAddressChanged(
        AssignedIpInformation assignedIpInformation,
        NetworkAdapterInformation mainNetworkInterface)
    {
        if (!HaveAdapterIpAddressChanged(assignedIpInformation, mainNetworkInterface))
        {
            _logger.LogInformation("SplitTunneling was not reapplied, because no adapter IP change was detected");
            return;
        }

        _logger.LogInformation("Reapplying SplitTunneling, because one of network interfaces' IP address changed");

        _logger.LogDebug(
            "Main adapter change: {OldIp} -> {NewIp}",
            _mainAdapterInfoLatest?.Ipv4Address,
            mainNetworkInterface.Ipv4Address);

        _logger.LogDebug(
            "VPN adapter change: {OldIp} -> {NewIp}",
            _assignedIpInformationLatest?.Ipv4IpAddress,
            assignedIpInformation.Ipv4IpAddress);

        // Unlike the other reapply paths, this applies without disabling first, so the driver's
        // Enable is called while it may already be enabled.
        ApplySplitTunneling(assignedIpInformation, mainNetworkInterface, SplitTunnelingChangeReason.NetworkChanged);
    }

    public void DisableDisconnectedSplitTunneling()
    {
        DisableSplitTunneling(SplitTunnelingChangeReason.Disconnected);
    }

    public Task OnAfterStartup()
    {
        // Disables the driver regardless of _currentSplitTunnelingStatus, since that field starts
        // Off and would otherwise skip the call.
        CleanupSplitTunneling(SplitTunnelingChangeReason.Startup);
        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        CleanupSplitTunneling(SplitTunnelingChangeReason.Shutdown);
        return Task.CompletedTask;
    }

    private bool HaveAdapterIpAddressChanged(
        AssignedIpInformation assignedIpInformation,
        NetworkAdapterInformation mainNetworkInterface)
    {
        // With no cached info, any report counts as a change, so the first call after startup or a
        // disconnect applies.
        if (_mainAdapterInfoLatest is null || _assignedIpInformationLatest is null)
        {
            return true;
        }

        // A missing new main address is treated as no change, so nothing is reapplied.
        if (mainNetworkInterface.Ipv4Address == null)
        {
            _logger.LogWarning("Provided main adapter IPv4 address was null");
            return false;
        }

        var isMainAdapterIpChanged = !mainNetworkInterface.Ipv4Address
            .Equals(_mainAdapterInfoLatest.Ipv4Address);

        var isVpnAdapterIpChanged = !assignedIpInformation.Ipv4IpAddress
            .Equals(_assignedIpInformationLatest.Ipv4IpAddress);

        return isMainAdapterIpChanged || isVpnAdapterIpChanged;
    }

    private void DisableSplitTunneling(SplitTunnelingChangeReason changeReason)
    {
        try
        {
            // The cache is cleared first, even when the driver call is skipped or fails, so
            // SplitTunnelingCanBeEnabled returns false afterwards.
            _mainAdapterInfoLatest = null;
            _assignedIpInformationLatest = null;

            if (_currentSplitTunnelingStatus == ServiceSplitTunnelingMode.Off)
            {
                return;
            }
            
            _logger.LogInformation("Disabling SplitTunneling, reason for change: {Reason}", changeReason);

            _nDivertSplitTunnelingManager.Disable();
        }
        catch (Exception exception)
        {
            ReportSplitTunnelingFailure($"Failed to disable SplitTunneling, reason for change: {changeReason}", exception);
        }
    }

    private void CleanupSplitTunneling(SplitTunnelingChangeReason changeReason)
    {
        try
        {
            _nDivertSplitTunnelingManager.Disable();
        }
        catch (Exception exception)
        {
            ReportSplitTunnelingFailure($"Failed to cleanup SplitTunneling, reason for change: {changeReason}", exception);
        }
    }

    private void ReapplySplitTunneling(
        SplitTunnelingChangeReason changeReason,
        SplitTunnelingSettings settings)
    {
        try
        {
            _logger.LogInformation("Reapplying SplitTunneling, reason for change: {Reason}", changeReason);

            EnableSplitTunneling(changeReason, settings);
        }
        catch (Exception exception)
        {
            ReportSplitTunnelingFailure($"Failed to reapply SplitTunneling, reason for change: {changeReason}", exception);
        }
    }

    /// <summary>
    /// Unlike DisableSplitTunneling, this keeps the cached adapter info and neither checks nor
    /// resets _currentSplitTunnelingStatus, so turning settings back on while connected can enable
    /// again from the cache.
    /// </summary>
    private void DisableConnectedSplitTunneling(SplitTunnelingChangeReason changeReason)
    {
        try
        {
            _logger.LogInformation("Disabling SplitTunneling while connected, reason for change: {Reason}", changeReason);

            _nDivertSplitTunnelingManager.Disable();
        }
        catch (Exception exception)
        {
            ReportSplitTunnelingFailure($"Failed to disable connected SplitTunneling, reason for change: {changeReason}", exception);
        }
    }

    private void EnableSplitTunneling(SplitTunnelingChangeReason changeReason, SplitTunnelingSettings? serviceSettings = null)
    {
        // Settings passed from SetSplitTunnelingSettings win; other callers read the stored
        // settings.
        serviceSettings ??= _settings.GetSplitTunnelingSettings();

        // An empty app list turns the driver off rather than enabling with nothing to split.
        if (serviceSettings.Apps.Length == 0)
        {
            ForceDisableSplitTunneling();
            _logger.LogInformation("Split Tunneling disabled because it does not have added apps, reason for change: {Reason}", changeReason);
            return;
        }

        if (_mainAdapterInfoLatest is null || _assignedIpInformationLatest is null)
        {
            ForceDisableSplitTunneling();
            _logger.LogInformation("Split Tunneling disabled because adapters info missing, reason for change: {Reason}", changeReason);
            return;
        }

        _logger.LogInformation("VPN adapter information: {Ipv4IpAddress}; Main adapter information: {Ipv4Address}, reason for change: {Reason}", _assignedIpInformationLatest.Ipv4IpAddress, _mainAdapterInfoLatest.Ipv4Address, changeReason);


        var liberationSettings = _splitTunnelingSettingsProvider
            .CreateSplitTunnelingLiberationSettings(_mainAdapterInfoLatest, serviceSettings, _assignedIpInformationLatest);

        _nDivertSplitTunnelingManager.Enable(liberationSettings);

        // Runs only after Enable returns without throwing; a throw skips both this and the status
        // update.
        _vpnAdapterRebindManager.ShouldTurnOnTalbeZoOnRebind = true;
        _vpnAdapterRebindManager.SyncTalbeZoState();

        // The status becomes the configured mode only on success, which makes later disables call
        // the driver.
        _currentSplitTunnelingStatus = serviceSettings.Mode;

        _logger.LogInformation("SplitTunneling enabled successfully, reason for change: {Reason}", changeReason);
    }

    private void ForceDisableSplitTunneling()
    {
        if (_currentSplitTunnelingStatus == ServiceSplitTunnelingMode.Off)
        {
            return;
        }
        
        _nDivertSplitTunnelingManager.Disable();
        _currentSplitTunnelingStatus = ServiceSplitTunnelingMode.Off;
    }

    private void UpdateSplitTunnelingState(
        SplitTunnelingSettings settings,
        SplitTunnelingChangeReason changeReason)
    {
        // Turning off takes priority; otherwise a reapply happens only while connected, and while
        // disconnected the new settings stay in storage for the next connection.
        if (IsTurnedOff(settings))
        {
            DisableConnectedSplitTunneling(changeReason);
            return;
        }

        if (SplitTunnelingCanBeEnabled())
        {
            ReapplySplitTunneling(changeReason, settings);
        }
    }

    /// <summary>
    /// True only when both cached values are present, as after a connection and before a
    /// disconnect.
    /// </summary>
    private bool SplitTunnelingCanBeEnabled()
    {
        return _assignedIpInformationLatest is not null
               && _mainAdapterInfoLatest is not null;
    }

    /// <summary>
    /// Wraps the cause in a SplitTunnelingException so the error report carries both the message
    /// and the original exception.
    /// </summary>
    private void ReportSplitTunnelingFailure(string message, Exception exception)
    {
        _logger.LogErrorReport(new SplitTunnelingException(message, exception), message);
    }

    private bool IsSplitTunnelingSettingsDisabled()
    {
        return IsTurnedOff(_settings.GetSplitTunnelingSettings());
    }

    /// <summary>
    /// Either flag is enough: IsEnabled false with a non-Off mode, or mode Off with IsEnabled true,
    /// both count as off.
    /// </summary>
    private static bool IsTurnedOff(SplitTunnelingSettings settings) =>
        !settings.IsEnabled || settings.Mode is ServiceSplitTunnelingMode.Off;
}
