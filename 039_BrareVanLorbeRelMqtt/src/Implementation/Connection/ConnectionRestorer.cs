/*
 * Reacts to a lost connection by waiting on the delay provider and then on the policy's backoff.
 * It then either hands rejected credentials to the refresh handler or reconnects with the stored
 * client options. The waits are awaited by the disconnect handler, but the reconnect itself runs
 * in the background under its own timeout and feeds its outcome back into the policy.
 * HandleNetworkRecovery resets the backoff and reconnects at once, without the backoff delay. No
 * connect is attempted from here while the client is connected, no options are stored, or the
 * policy is paused.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MQTTnet;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Mqtt.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

/// <summary>
/// Decides what to do when the MQTT connection is lost: classify the cause,
/// pause if the network is unavailable, and otherwise schedule a reconnect that
/// prefers the additive Unauthorized credential-refresh path.
/// Delegates all policy and state decisions to <see cref="IConnectionPolicy"/>.
/// </summary>
internal class ConnectionRestorer : IConnectionRestorer
{
    private readonly MQTTnet.IMqttClient _netClient;
    private readonly IClientOptionsProvider _clientOptionsProvider;
    private readonly IConnectionPolicy _connectionPolicy;
    private readonly IOptionsMonitor<MqttOptions> _options;
    private readonly ILogger<ConnectionRestorer> _logger;

    public ConnectionRestorer(
        MQTTnet.IMqttClient netClient,
        IClientOptionsProvider clientOptionsProvider,
        IConnectionPolicy connectionPolicy,
        IOptionsMonitor<MqttOptions> options,
        ILogger<ConnectionRestorer> logger)
    {
        _netClient = netClient;
        _clientOptionsProvider = clientOptionsProvider;
        _connectionPolicy = connectionPolicy;
        _options = options;
        _logger = logger;
    }

    /// <summary>
    /// The caller's await lasts through both waits: up to ConnectionWaitTimeoutSeconds on the delay
    /// provider, plus up to 599 seconds of backoff.
    /// </summary>
    public async Task HandleUnexpectedDisconnection(MqttClientDisconnectedEventArgs eventArgs)
    {
        // A client-requested disconnect must not start automatic reconnection. The normal close
        // that ends a connect rejected for its credentials goes on, to the credential refresh.
        if (eventArgs.Reason == MqttClientDisconnectReason.NormalDisconnection
            && eventArgs.ConnectResult?.ResultCode is not (MqttClientConnectResultCode.BadUserNameOrPassword or MqttClientConnectResultCode.NotAuthorized))
        {
            _logger.LogInformation("MQTT connection closed normally");
            return;
        }

        _logger.LogWarning(
            "MQTT connection closed due to {Reason}",
            eventArgs.Reason);

        // Without stored client options there is nothing to reconnect with, so the disconnect is
        // only logged.
        if (_clientOptionsProvider.MqttClientOptions is not null)
        {
            await ScheduleDelayedReconnection().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Returns at once; the reconnect runs in the background with no timeout, skips the backoff
    /// delay and does not consult the credential-refresh path.
    /// </summary>
    public void HandleNetworkRecovery()
    {
        _logger.LogInformation("Network available. Resetting reconnection backoff");
        _connectionPolicy.ResetFailedConnectionsCount();
        ReconnectWithExistingOptions(CancellationToken.None).SafeIgnore();
    }

    private async Task ScheduleDelayedReconnection()
    {
        // This timeout covers only the delay-provider wait; the backoff delay and the reconnect
        // that follow are not bound by it.
        using var cts = new CancellationTokenSource(
            TimeSpan.FromSeconds(_options.CurrentValue.ConnectionWaitTimeoutSeconds));

        // A cancelled wait is logged and the reconnect still goes ahead.
        try
        {
            await _connectionPolicy.EnforceDelay(cts.Token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (cts.IsCancellationRequested)
        {
            _logger.LogWarning("Wait on the delay provider timed out; continuing with reconnect");
        }

        // Checked after the wait, so a pause that is still set stops here, while a reset raised by
        // the delay provider during the wait lets the reconnect proceed.
        if (_connectionPolicy.IsReconnectionPaused)
        {
            _logger.LogWarning("Skipping MQTT reconnect after disconnect cooldown");
            return;
        }

        // Not cancellable; with two failures recorded, for example, this sleeps 1 to 9 seconds.
        await Task.Delay(_connectionPolicy.GetReconnectionDelay(), CancellationToken.None).ConfigureAwait(false);
        await AttemptReconnection().ConfigureAwait(false);
    }

    private async Task AttemptReconnection()
    {
        if (await _connectionPolicy.TryReconnectOnUnauthorized().ConfigureAwait(false))
        {
            // Unauthorized path recovers via the reconnection handler, not a blind
            // reconnect with (possibly expired) credentials.
            return;
        }

        // Not in a using, because the reconnect outlives this method; the continuation disposes
        // the source once the attempt finishes.
        var reconnectCts = new CancellationTokenSource(
            TimeSpan.FromSeconds(_options.CurrentValue.ReconnectTimeoutSeconds));
        // No logger is passed, so any exception that escapes is swallowed without a log entry.
        ReconnectWithExistingOptions(reconnectCts.Token)
            .ContinueWith(_ => reconnectCts.Dispose(), TaskScheduler.Default)
            .SafeIgnore();
    }

    private async Task ReconnectWithExistingOptions(CancellationToken autoReconnectCts)
    {
        if (!CanReconnect())
        {
            _logger.LogWarning(
                "Skipping reconnection. Connected: {IsConnected}, options set: {HasOptions}, previous response: {PreviousResponse}.",
                _netClient.IsConnected,
                _clientOptionsProvider.MqttClientOptions is not null,
                _connectionPolicy.ConnectionResponse ?? MqttClientConnectResultCode.UnspecifiedError);
            return;
        }

        try
        {
            // Captured only for the log line; clearing it before connecting means an attempt that
            // times out or throws leaves no stale code for TryReconnectOnUnauthorized to act on.
            var previousResponse = _connectionPolicy.ConnectionResponse;
            _connectionPolicy.ResetConnectionResponse();
            // From HandleNetworkRecovery the token is CancellationToken.None, so this wait lasts
            // as long as the provider asks for a delay.
            await _connectionPolicy.EnforceDelay(autoReconnectCts).ConfigureAwait(false);
            if (_connectionPolicy.IsReconnectionPaused)
            {
                _logger.LogWarning("Skipping MQTT reconnect after pre-connect delay");
                return;
            }

            _logger.LogInformation(
                "Reconnecting. Previous response: {PreviousResponse}",
                previousResponse ?? MqttClientConnectResultCode.UnspecifiedError);
            // Reuses the stored options, so the reconnect presents the credentials from the last
            // built parameters.
            var result = await _netClient.ConnectAsync(
                _clientOptionsProvider.MqttClientOptions!,
                autoReconnectCts).ConfigureAwait(false);

            // A connect that completes with a non-success code counts as a failure and records
            // that code.
            RecordConnectionResult(result.ResultCode);
        }
        catch (OperationCanceledException) when (autoReconnectCts.IsCancellationRequested)
        {
            // A timed-out attempt is only logged; it neither counts as a failure nor records a
            // code.
            _logger.LogWarning("Attempt to reconnect was cancelled");
        }
        catch (Exception ex)
        {
            // Any other exception counts as a failure with no result code and goes to the
            // reporter, which throttles repeated reports.
            _connectionPolicy.ReportFailure(ex);
        }
    }

    private bool CanReconnect()
    {
        return !_netClient.IsConnected
            && _clientOptionsProvider.MqttClientOptions is not null;
    }

    private void RecordConnectionResult(MqttClientConnectResultCode resultCode)
    {
        // Success clears both the count and any pause.
        if (resultCode == MqttClientConnectResultCode.Success)
        {
            _connectionPolicy.ResetFailedConnectionsCount();
            return;
        }

        // Storing the code lets a later disconnect route rejected credentials to the refresh
        // handler instead of reconnecting.
        _connectionPolicy.IncrementConnectionFailureCount(resultCode);
        _logger.LogWarning(
            "MQTT connection failed with result code {ResultCode}",
            resultCode);
    }
}
