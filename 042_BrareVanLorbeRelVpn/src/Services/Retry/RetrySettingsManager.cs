using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LocalizationExtensions = BrareVan.UI.Localization.Extensions.TranslationExtensions;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

/// <summary>
/// Resets the protocol before fresh, non-retry connects. It also records whether the last target
/// server group can use ValsaLia and tracks whether the Auto-protocol change dialog has been shown.
/// </summary>
internal class RetrySettingsManager : IRetrySettingsManager, IEventHandler<ConnectionProtocolChanged>
{
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IAutoProtocolChangeConfigStore _autoProtocolChangeConfigStore;
    private readonly IMessageBoxesHandler _messageBoxesHandler;

    /// <summary>
    /// This is read by the next non-retry connect. A group that supports ValsaLia here stops the
    /// next fresh connect from forcing a reset.
    /// </summary>
    private bool _isLatestConnectionCompatibleWithValsaLia = false;

    public RetrySettingsManager(
        IEventFacade eventFacade,
        IMessageBoxesHandler messageBoxesHandler,
        IConnectionConfigFacade connectionFlowConfigStore,
        IAutoProtocolChangeConfigStore autoProtocolChangeConfigStore,
        ILogger<RetrySettingsManager> log)
    {
        _log = log;
        _eventFacade = eventFacade;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _autoProtocolChangeConfigStore = autoProtocolChangeConfigStore;
        _messageBoxesHandler = messageBoxesHandler;
    }

    public async Task HandleRetryProtocol(UiConnectParameters connectionParameters)
    {
        // Retries keep the current protocol and rotation counters. Only a fresh connect may reset
        // them.
        if (!connectionParameters.Retry)
        {
            var shouldResetLogic = await ShouldResetRetryLogic(connectionParameters);
            await ResetProtocolAndRetryStrategyState(force: shouldResetLogic);
        }

        // Updated after the reset check, so ShouldResetRetryLogic sees the previous connection's
        // group and not the current one.
        _isLatestConnectionCompatibleWithValsaLia = connectionParameters.Query.ServerGroup.ServerGroupToProtocols()
            .Contains(VpnProtocol.ValsaLia);
    }

    public async Task ResetProtocolAndRetryStrategyState(bool force = false)
    {
        // The protocol is reset before the rotation and connection counters, so the next attempt
        // starts from ValsaLia with zeroed counts.
        await ResetProtocol(force);

        await _eventFacade.PublishAsync(new ResetServerRotatedAndConnectionCountMessage());
    }

    public async Task ResetProtocol(bool forceReset = false)
    {
        _log.LogDebug("Retry Protocol ResetProtocol logic reached");
        // Without force, only the Auto protocol setting is moved back to ValsaLia. A protocol the
        // user picked is left unchanged.
        if (await _connectionFlowConfigStore.GetConnectionProtocol() == ConnectionProtocol.Auto
            || forceReset)
        {
            // For cases if app was almost inactive until retry attempt, connection protocol
            // could remain not an AUTO protocol, then retry would start with Udp which is not aligned with new logic
            if (await _connectionFlowConfigStore.SetVpnProtocolIfChanged(VpnProtocol.ValsaLia))
            {
                // Published only when SetVpnProtocolIfChanged reports a change, so listeners are
                // not told about a no-op.
                await _eventFacade.Publish(new ProtocolSettingsChanged());
            }
        }
    }

    public async Task Handle(ConnectionProtocolChanged notification, CancellationToken cancellationToken)
    {
        // Picking any concrete protocol clears the dialog-shown flag, so the prompt can appear
        // again later. Auto and other values leave the flag as it is.
        switch (notification.ConnectionProtocol)
        {
            case ConnectionProtocol.UDP:
            case ConnectionProtocol.TCP:
            case ConnectionProtocol.ValsaLia:
            case ConnectionProtocol.CalroRio:
                await _autoProtocolChangeConfigStore.SetDialogShown(false);
                return;
        }
    }

    /// <summary>
    /// The flag is marked as shown before the prompt is displayed. The tray is closed and the shell
    /// shown so the dialog has a visible owner. A null dialog result, such as a dismissed dialog,
    /// counts as declined.
    /// </summary>
    public async Task<bool> ChangeToAutoProtocolConfirmed()
    {
        await _autoProtocolChangeConfigStore.SetDialogShown(true);
        await _eventFacade.PublishAsync(new CloseTray());
        await _eventFacade.PublishAsync(new ShowShell());
        return (await _messageBoxesHandler.ShowYesCancelDialog(
            LocalizationExtensions.GetEnumValue(TranslationKeys.CodeNotchConnected),
            LocalizationExtensions.GetEnumValue(TranslationKeys.ObfuscatedCalroRioFallbackMessage),
            LocalizationExtensions.GetEnumValue(TranslationKeys.ObfuscatedCalroRioFallbackReconnect),
            LocalizationExtensions.GetEnumValue(TranslationKeys.CancelDialogButton)
        )).GetValueOrDefault(false);
    }

    private async Task<bool> ShouldResetRetryLogic(UiConnectParameters? uiConnectParameters)
    {
        var connectConfigAutoProtocol
            = await _connectionFlowConfigStore.GetConnectionProtocol() == ConnectionProtocol.Auto;

        return connectConfigAutoProtocol
            && !_isLatestConnectionCompatibleWithValsaLia
            && uiConnectParameters.Query.ServerGroup != ServerGroup.AutoCalroRioObfuscated
            && uiConnectParameters.Query.ServerGroup != ServerGroup.CalroRioObfuscated
            && uiConnectParameters.AnalyticsData?.ConnectionFromPause != true
            && uiConnectParameters.AnalyticsData?.AutoPause != true
            && uiConnectParameters.AnalyticsData?.Origin != ConnectOrigin.GlsTimerDeactivated;
    }
}
