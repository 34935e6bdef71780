/*
 * Turns reconnect failures into a pause flag and a randomized backoff, and keeps the last broker
 * result code so a rejected-credentials result can be handed to a host-supplied refresh handler.
 * Each counted failure first checks connectivity: with no network it pauses without counting,
 * otherwise it counts and pauses once the count reaches MaxConnectionRetries. Only
 * ResetFailedConnectionsCount clears the pause, whether it is called directly or raised by the
 * delay provider's RetryResetRequested event.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MQTTnet;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

/// <summary>
/// Pure policy/state for reconnection: failure counters, backoff delay, and the
/// Unauthorized credential-refresh signal. Has no MQTT client dependency so it can
/// be exercised directly without needing to mock MQTTnet.
/// </summary>
internal class ConnectionPolicy : IConnectionPolicy, IDisposable
{
    /// <summary>
    /// Interval between re-checks of ShouldDelay while EnforceDelay waits.
    /// </summary>
    private const int DelayPollMs = 500;
    private readonly ILogger<ConnectionPolicy> _logger;
    private readonly IOptionsMonitor<MqttOptions> _options;
    private readonly IErrorReporter _errorReporter;
    private readonly IInternetConnectivityProbe _connectivityProbe;
    /// <summary>
    /// When null, EnforceDelay returns at once and no reset event is subscribed.
    /// </summary>
    private readonly IMqttConnectionDelayProvider? _delayProvider;
    /// <summary>
    /// Set by SetReconnectionHandler, and the last call wins; while it is null, a
    /// rejected-credentials result is still consumed, but nothing is invoked.
    /// </summary>
    private Func<Task>? _reconnectionHandler;

    public ConnectionPolicy(
        ILogger<ConnectionPolicy> logger,
        IOptionsMonitor<MqttOptions> options,
        IErrorReporter errorReporter,
        IInternetConnectivityProbe connectivityProbe,
        IMqttConnectionDelayProvider? delayProvider = null)
    {
        _logger = logger;
        _options = options;
        _errorReporter = errorReporter;
        _connectivityProbe = connectivityProbe;
        _delayProvider = delayProvider;
        if (_delayProvider is not null)
        {
            // This subscription lasts until Dispose removes it, so the provider can end a pause at
            // any time.
            _delayProvider.RetryResetRequested += ResetFailedConnectionsCount;
        }
    }

    public int FailedConnectionCount { get; private set; }

    /// <summary>
    /// Null means no broker result code has been recorded since the last reset; failures reported
    /// through ReportFailure leave it unchanged.
    /// </summary>
    public MqttClientConnectResultCode? ConnectionResponse { get; private set; }

    public bool IsReconnectionPaused { get; private set; }

    public void SetReconnectionHandler(Func<Task> handler) => _reconnectionHandler = handler;

    public void IncrementConnectionFailureCount(MqttClientConnectResultCode resultCode)
    {
        ConnectionResponse = resultCode;
        IncrementConnectionFailureCount();
    }

    public void IncrementConnectionFailureCount()
    {
        // Once paused, further failures neither count nor log, so the count freezes at the value
        // it had when the pause began.
        if (IsReconnectionPaused)
        {
            return;
        }

        // A failure during an outage pauses without using up a retry, so the count still reflects
        // real broker failures.
        if (!_connectivityProbe.HasInternetConnection())
        {
            IsReconnectionPaused = true;
            _logger.LogWarning("Network unavailable. Pausing MQTT reconnects until the internet adapter recovers");
            return;
        }

        ++FailedConnectionCount;
        // With the default of 10, the tenth counted failure pauses; a limit of 1 or less pauses on
        // the first counted failure.
        if (FailedConnectionCount >= _options.CurrentValue.MaxConnectionRetries)
        {
            IsReconnectionPaused = true;
            _logger.LogWarning(
                "Max reconnection attempts ({Max}) reached. Pausing until network recovers",
                _options.CurrentValue.MaxConnectionRetries);
        }
    }

    public TimeSpan GetReconnectionDelay()
    {
        // Random.Next excludes its upper bound, so counts 0 to 3 give 1 to 9 seconds, 4 to 6 give
        // 15 to 29, 7 to 10 give 30 to 59, 11 to 15 give 60 to 179, and 16 or more give 180 to
        // 599; for example, a count of 5 gives 15 to 29 seconds.
        var seconds = FailedConnectionCount switch
        {
            > 15 => Random.Shared.Next(180, 600),
            > 10 => Random.Shared.Next(60, 180),
            > 6 => Random.Shared.Next(30, 60),
            > 3 => Random.Shared.Next(15, 30),
            _ => Random.Shared.Next(1, 10)
        };
        return TimeSpan.FromSeconds(seconds);
    }

    public void ResetFailedConnectionsCount()
    {
        // Clearing both ends a pause whichever cause set it, whether no network or the retry
        // limit.
        FailedConnectionCount = 0;
        IsReconnectionPaused = false;
    }

    public void ResetConnectionResponse() => ConnectionResponse = null;

    public async Task EnforceDelay(CancellationToken ct)
    {
        // Cancellation surfaces as OperationCanceledException from Task.Delay and is left for the
        // caller to handle.
        while (_delayProvider?.ShouldDelay == true)
        {
            await Task.Delay(DelayPollMs, ct).ConfigureAwait(false);
        }
    }

    public void ReportFailure(Exception ex)
    {
        // The count is raised before it is read, so the reported attempt includes this failure;
        // while paused, the count does not rise and the same attempt number is reported again.
        IncrementConnectionFailureCount();
        var attempt = FailedConnectionCount;

        _errorReporter.ReportAttempt(
            attempt,
            ex,
            "MQTT connection failed (attempt {AttemptCount})",
            attempt);
    }

    public async Task<bool> TryReconnectOnUnauthorized()
    {
        // Only these two codes qualify; null or any other recorded code returns false and leaves
        // the state untouched.
        if (ConnectionResponse is
            MqttClientConnectResultCode.BadUserNameOrPassword
            or MqttClientConnectResultCode.NotAuthorized)
        {
            if (_reconnectionHandler is not null)
            {
                _logger.LogInformation(
                    "Connection rejected with {Code}. Requesting credential refresh",
                    ConnectionResponse);
                // Reset so the next failed attempt is audible again.
                ConnectionResponse = null;
                // Exceptions from the handler propagate to the caller.
                await _reconnectionHandler.Invoke().ConfigureAwait(false);
            }

            // Returns true even without a handler, so the caller still skips the plain reconnect;
            // in that case ConnectionResponse stays set.
            return true;
        }

        return false;
    }

    public void Dispose()
    {
        if (_delayProvider is not null)
        {
            _delayProvider.RetryResetRequested -= ResetFailedConnectionsCount;
        }
    }
}
