/*
 * Opens the session limit help page only after tearing down the VPN connection.
 * OpenAfterDisconnecting suspends auto-connect, publishes a connection cancel and a disconnect
 * request tagged with the help center origin, then waits on a completion source. Handle completes
 * that source when a Disconnected state event arrives. The wait gives up after five seconds,
 * measured on the injected TimeProvider, and logs a warning. The launcher then reads the URL from
 * remote config and opens it with a trust pass.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification;

internal class SessionLimitHelpGuideLauncher
    : ISessionLimitHelpGuideLauncher, ISubscribedEventHandler<VpnConnectionStateChanged>
{
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly IEventFacade _eventFacade;
    private readonly IAutoConnectSettingManager _autoConnectSettingManager;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<SessionLimitHelpGuideLauncher> _logger;
    /// <summary>
    /// Completed once and never replaced, so after any Disconnected event has arrived, every later
    /// wait on this instance finishes at once.
    /// </summary>
    private readonly TaskCompletionSource _disconnected;

    public SessionLimitHelpGuideLauncher(IRemoteConfigSettingsManager settingsManager,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        IEventFacade eventFacade,
        IAutoConnectSettingManager autoConnectSettingManager,
        TimeProvider timeProvider,
        ILogger<SessionLimitHelpGuideLauncher> logger)
    {
        _settingsManager = settingsManager;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _eventFacade = eventFacade;
        _autoConnectSettingManager = autoConnectSettingManager;
        _timeProvider = timeProvider;
        _logger = logger;
        // RunContinuationsAsynchronously keeps the awaiting OpenAfterDisconnecting continuation
        // from running inline inside Handle's TrySetResult call on the publisher's thread.
        _disconnected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    private static TimeSpan DisconnectTimeout => TimeSpan.FromSeconds(5);

    public async Task OpenAfterDisconnecting(CancellationToken ct)
    {
        // The signal lives on the completion source, so a Disconnected event that arrives while
        // StopConnecting is still publishing is not lost before the wait starts.
        await StopConnecting(ct).ConfigureAwait(false);
        await WaitUntilDisconnected(ct).ConfigureAwait(false);
        var url = await _settingsManager.GetEnsSessionLimitLearnMoreUrl().ConfigureAwait(false);
        await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(url).ConfigureAwait(false);
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken ct)
    {
        // Only the disconnected state completes the signal; TrySetResult makes repeat events harmless.
        if (notification.State.State == VpnState.Disconnected)
        {
            _disconnected.TrySetResult();
        }

        return Task.CompletedTask;
    }

    private async Task StopConnecting(CancellationToken ct)
    {
        // Auto-connect is suspended before the cancel and disconnect requests are published.
        await _autoConnectSettingManager.SuspendAutoConnectOnManualDisconnect().ConfigureAwait(false);
        await _eventFacade.Publish(new CancelConnection(), ct).ConfigureAwait(false);
        await _eventFacade.Publish(new LegacyDisconnectRequested(new DisconnectAnalyticsData
        {
            Origin = DisconnectOrigin.HelpCenter
        }), ct).ConfigureAwait(false);
    }

    private async Task WaitUntilDisconnected(CancellationToken ct)
    {
        try
        {
            // On timeout WaitAsync throws TimeoutException, which is caught below. Cancellation of
            // ct throws OperationCanceledException, which is not caught, so the help page is then
            // not opened.
            await _disconnected.Task.WaitAsync(DisconnectTimeout, _timeProvider, ct).ConfigureAwait(false);
        }
        catch (TimeoutException)
        {
            // The method returns normally after logging, so the caller goes on to open the URL
            // while the VPN may still be connected.
            _logger.LogWarning("VPN did not disconnect within {Timeout}, opening the help guide anyway",
                DisconnectTimeout);
        }
    }
}
