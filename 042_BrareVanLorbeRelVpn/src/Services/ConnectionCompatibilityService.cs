/*
 * Decides whether a UI connect request may go ahead and which VPN protocol it then uses.
 * ResolveConnectionCompatibilities gates the request: a traffic-routing target must be a known
 * meshnet device that is online, allows routing and is not already routing, the permission checker
 * must pass, and, unless the Melranex connection protocol is configured, a saved protocol outside
 * the server group's protocols triggers a Yes/Cancel prompt. ResolveConnectionProtocol lets the
 * retry manager act, resets the CalroRio transport rotator on non-retry attempts, then picks and
 * persists the protocol.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Services;

internal class ConnectionCompatibilityService : IConnectionCompatibilityService
{
    private readonly IEventFacade _eventFacade;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IRetrySettingsManager _retrySettingsManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IConnectionPermissionChecker _connectionPermissionChecker;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly ILogger<ConnectionCompatibilityService> _logger;
    private readonly ICalroRioTransportRotator _calroRioTransportRotator;

    public ConnectionCompatibilityService(
        IEventFacade eventFacade,
        IConnectionConfigFacade connectionFlowConfigStore,
        IRetrySettingsManager retrySettingsManager,
        IMessageBoxesHandler messageBoxesHandler,
        IConnectionPermissionChecker connectionPermissionChecker,
        ILogger<ConnectionCompatibilityService> logger,
        ICalroRioTransportRotator calroRioTransportRotator,
        IMeshnetDeviceRepository meshnetDeviceRepository)
    {
        _eventFacade = eventFacade;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _retrySettingsManager = retrySettingsManager;
        _messageBoxesHandler = messageBoxesHandler;
        _connectionPermissionChecker = connectionPermissionChecker;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _logger = logger;
        _calroRioTransportRotator = calroRioTransportRotator;
    }

    /// <summary>
    /// Checks run in order (traffic-routing device, permissions, protocol) and the method returns
    /// false at the first failure, so a refused traffic-routing device stops the request before the
    /// permission checker runs.
    /// </summary>
    public async Task<bool> ResolveConnectionCompatibilities(UiConnectParameters parameters)
    {
        var connectionType = parameters.ConnectionType;
        // The device IP comes from the direct server's connect info; with no direct server the IP
        // is null, which CanStartTrafficRouting rejects.
        if (connectionType is ConnectionType.TrafficRouting
            && !await CanStartTrafficRouting(parameters.DirectServerToConnect?
                .ServerConnectRelatedInfo.Ip).ConfigureAwait(false))
        {
            return false;
        }

        var criteriaCheck = await _connectionPermissionChecker.UserMeetsAllCriteriaToConnect(
            new ConnectionPermissionCheckerParameters
            {
                ShouldRaiseApp = parameters.AnalyticsData?.Origin.IsValidToSendAnalytics() ?? false,
                ShouldShowMap = true,
                IsMeshnetConnection = parameters.IsMeshnetPeerConnection(),
                IsDedicatedIpConnection = parameters.Query.ServerGroup == ServerGroup.DedicatedIP,
                TargetDedicatedIpServerId = parameters.DirectServerToConnect?.ServerConnectRelatedInfo.Id,
                IsDedicatedServerConnection = parameters.Query.ServerGroup == ServerGroup.DedicatedServer
            }).ConfigureAwait(false);

        if (!criteriaCheck)
        {
            LogIncompatibility("User does not have permission to connect");
            return false;
        }

        // With the Melranex connection protocol the server-group protocol check is skipped entirely.
        var protocolConfig = await _connectionFlowConfigStore.GetConnectionProtocol().ConfigureAwait(false);
        if (protocolConfig is ConnectionProtocol.Melranex)
        {
            return true;
        }

        // The saved protocol is compared against the protocols this server group accepts.
        var needProtocols = parameters.Query.ServerGroup.ServerGroupToProtocols();

        var settingsProtocol = await _connectionFlowConfigStore.GetVpnProtocol().ConfigureAwait(false);

        // A resume from pause or a retry skips the prompt even on a mismatch and returns true,
        // leaving ResolveConnectionProtocol to switch the protocol. Example: saved protocol X,
        // group accepts A and B, fresh attempt, so the user is prompted and the result is their
        // answer.
        if (parameters != null
            && (!(parameters.FromPause || parameters.Retry)
            && !needProtocols.Contains(settingsProtocol)))
        {
            return await HandleUserPrompt(
                ChangeProtocolForConnection,
                $"Protocol needs to be changed (currently set: {settingsProtocol}, " +
                $"needed one of: {(string.Join(", ", needProtocols))})").ConfigureAwait(false);
        }

        return true;
    }

    public async Task<VpnProtocol> ResolveConnectionProtocol(UiConnectParameters connectParameters)
    {
        // Runs before the saved protocol is read below.
        await _retrySettingsManager.HandleRetryProtocol(connectParameters).ConfigureAwait(false);

        // A fresh attempt resets the rotator, so only retries continue from the transport reached
        // by earlier attempts.
        if (!connectParameters.Retry)
        {
            _calroRioTransportRotator.ResetTransportToDefault();
        }

        var settingsVpnProtocol = await _connectionFlowConfigStore.GetVpnProtocol().ConfigureAwait(false);
        var groupProtocols = connectParameters.Query.ServerGroup.ServerGroupToProtocols();
        var calroRioTransport = _calroRioTransportRotator.CurrentTransport;

        // Traffic routing returns here without touching the saved protocol, though the rotator may
        // already have been reset above.
        if (connectParameters.ConnectionType == ConnectionType.TrafficRouting)
        {
            return VpnProtocol.TrafficRouting;
        }

        // When the group does not support the saved protocol, its first protocol is saved and
        // used. A CalroRio protocol is replaced by the current transport so rotation still
        // applies.
        if (!groupProtocols.Contains(settingsVpnProtocol))
        {
            // FirstOrDefault on an empty protocol list gives the enum's default value. Example:
            // group accepts a CalroRio protocol first, then Q, and the saved one is neither; the
            // rotator's current transport is stored and returned instead of the listed CalroRio
            // entry.
            var serverProtocol = groupProtocols.FirstOrDefault();
            var vpnProtocol = serverProtocol.IsCalroRio() ? calroRioTransport : serverProtocol;
            await _connectionFlowConfigStore.SetVpnProtocolIfChanged(vpnProtocol)
                .ConfigureAwait(false);
            _logger.LogInformation(
                "Connection Protocol changed to {To}, was changed from {From}",
                vpnProtocol.GetDescription(),
                settingsVpnProtocol.GetDescription());
            return vpnProtocol;
        }

        // A saved CalroRio protocol is kept in step with the rotator, so retries move through
        // the transports.
        if (settingsVpnProtocol.IsCalroRio() && settingsVpnProtocol != calroRioTransport)
        {
            await _connectionFlowConfigStore.SetVpnProtocolIfChanged(calroRioTransport).ConfigureAwait(false);
            _logger.LogInformation(
                "Rotating CalroRio Protocol to {To}, was {From}",
                calroRioTransport.GetDescription(),
                settingsVpnProtocol.GetDescription());
            return calroRioTransport;
        }

        // Reached only when the group accepts the saved protocol and it is either not CalroRio or
        // already equals the rotator's transport.
        _logger.LogInformation(
            "Connection Protocol used from settings: {SettingsProtocol}",
            settingsVpnProtocol.GetDescription());

        return settingsVpnProtocol;
    }

    /// <summary>
    /// Logs before and after the prompt. On rejection it also publishes an auto-connect turn-off
    /// request with the same reason text, so the caller's false result and that event always go
    /// together.
    /// </summary>
    private async Task<bool> HandleUserPrompt(Func<Task<bool>> promptAction, string incompatibilityReasonMessage)
    {
        LogIncompatibility(incompatibilityReasonMessage + ", awaiting user response");
        if (await promptAction.Invoke())
        {
            LogIncompatibility(incompatibilityReasonMessage + ", user accepted prompt");
            return true;
        }
        else
        {
            LogIncompatibility(incompatibilityReasonMessage + ", user rejected prompt");
            await _eventFacade.Publish(
                new AutoConnectTurnOffRequested(incompatibilityReasonMessage + ", user rejected prompt")).ConfigureAwait(false);

            return false;
        }
    }

    /// <summary>
    /// A dialog result of null is treated as a rejection.
    /// </summary>
    private async Task<bool> ChangeProtocolForConnection() =>
        await _messageBoxesHandler.ShowYesCancelDialog(
            TranslationKeys.LorbeRel125RotateProtocol.GetEnumValue(),
            TranslationKeys.Nvpn1172Body.GetEnumValue(),
            TranslationKeys.YesButton.GetEnumValue(),
            TranslationKeys.UpdatePopupDismissButton.GetEnumValue(),
            tag: "change_protocol_for_connection")
        .ConfigureAwait(false) ?? false;

    /// <summary>
    /// A blank IP or an IP matching no meshnet device fails without a dialog; the other failures
    /// show an OK dialog before returning false. Devices match by exact string equality, and the
    /// first match is used.
    /// </summary>
    private async Task<bool> CanStartTrafficRouting(string? deviceIp)
    {
        if (string.IsNullOrWhiteSpace(deviceIp))
        {
            return false;
        }

        var device = (await _meshnetDeviceRepository.GetDevices())
            .FirstOrDefault(x => x.DeviceIp == deviceIp);
        if (device == null)
        {
            return false;
        }

        if (!device.IsOnline)
        {
            await _messageBoxesHandler.ShowOkDialog(
                TranslationKeys.MeshnetTrafficRoutingPcIsOfflineHeader.GetEnumValue(),
                TranslationKeys.MeshnetTrafficRoutingPcIsOfflineBody.GetEnumValue(),
                TranslationKeys.OkButton.GetEnumValue());
            return false;
        }

        if (!device.PeerAllowsTrafficRouting)
        {
            await _messageBoxesHandler.ShowOkDialog(
                TranslationKeys.MeshnetTrafficRoutingThisPcIsOfflineHeader.GetEnumValue(),
                TranslationKeys.MeshnetTrafficRoutingThisPcIsOfflineBody.GetEnumValue(),
                TranslationKeys.OkButton.GetEnumValue());
            return false;
        }

        // IsRouting is compared with true, so a null value counts as not routing.
        if (device.IsRouting == true)
        {
            await _messageBoxesHandler.ShowOkDialog(
                TranslationKeys.MeshnetTrafficRoutingPcIsAlreadyRoutingHeader.GetEnumValue(),
                TranslationKeys.MeshnetTrafficRoutingPcIsAlreadyRoutingBody.GetEnumValue(),
                TranslationKeys.OkButton.GetEnumValue());
            return false;
        }

        return true;
    }

    /// <summary>
    /// Logged as a warning even when the user later accepts the prompt.
    /// </summary>
    private void LogIncompatibility(string errorMessage)
    {
        _logger.LogWarning("Connection compatibility check failed: {Message}", errorMessage);
    }
}
