/*
 * Tracks MQTT connection failures and turns the failure count into randomized backoff delays,
 * pausing once a configured maximum is reached. Callers record failures through
 * IncrementConnectionFailureCount, optionally with a result code, ask GetReconnectDelay for the
 * wait before the next attempt, and call ResetFailedConnectionsCount to clear the count and the
 * pause. A handler stored by SetReconnectHandler runs from TryReconnectOnUnauthorized only when
 * the last recorded code was NotAuthorized.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using MQTTnet;
using BrareVan.LorbeRel.Security.Constants;
using BrareVan.LorbeRel.Security.Contracts.Mqtt;
using BrareVan.LorbeRel.Security.MqttClient;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Security.Mqtt;

internal class MqttReconnectStrategy : IMqttReconnectStrategy
{
    private readonly MqttLogger _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private Func<Task> _reconnectHandler;

    public MqttReconnectStrategy(MqttLogger logger, IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _logger = logger;
        _featureConfig = featureConfig;
    }

    public int FailedConnectionCount { get; private set; }

    public MqttClientConnectResultCode? ConnectResponse { get; private set; }

    public bool IsReconnectPaused { get; private set; }

    public void SetReconnectHandler(Func<Task> handler) => _reconnectHandler = handler;

    public void IncrementConnectionFailureCount(MqttClientConnectResultCode resultCode)
    {
        ConnectResponse = resultCode;
        IncrementConnectionFailureCount();
    }

    public void IncrementConnectionFailureCount()
    {
        // While offline, failures are not counted, so losing the network neither lengthens the
        // backoff nor triggers the pause.
        if (InternetOptionsWrapper.IsNetworkAvailable() is false)
        {
            _logger.LogWarning("Network unavailable; skipping increment of failure count");

            return;
        }

        // The count is capped at the maximum: with a maximum of 5, calls raise it from 0 to 5, and
        // the next call sets the pause flag instead.
        if (FailedConnectionCount >= _featureConfig.CurrentValue.MqttConnectionMaxRetryCount)
        {
            IsReconnectPaused = true;
            _logger.LogWarning(
                "Max MQTT reconnect attempts ({max}) reached; pausing until internet access is available.",
                _featureConfig.CurrentValue.MqttConnectionMaxRetryCount);

            return;
        }

        FailedConnectionCount++;
    }

    // Randomly generate a (backoff) delay for handling subsequent reconnect attempts based on the number of failed connections.
    public TimeSpan GetReconnectDelay()
    {
        // Random.Next excludes its upper bound, so 0–3 failures give 1–9 s, 5 failures give 15–29
        // s, and more than 15 give 180–599 s.
        var delay = FailedConnectionCount switch
        {
            <= 3 => Random.Shared.Next(1, 10),
            <= 6 => Random.Shared.Next(15, 30),
            <= 10 => Random.Shared.Next(30, 60),
            <= 15 => Random.Shared.Next(60, 180),
            _ => Random.Shared.Next(180, 600),
        };

        return TimeSpan.FromSeconds(delay);
    }

    public void ResetFailedConnectionsCount()
    {
        FailedConnectionCount = 0;
        // Resetting also lifts the pause set when the maximum was reached.
        IsReconnectPaused = false;
    }

    public void ResetConnectionResponse() => ConnectResponse = default;

    public async Task<bool> TryReconnectOnUnauthorized()
    {
        // Any other recorded code, or none, yields false.
        if (ConnectResponse is not MqttClientConnectResultCode.NotAuthorized)
        {
            return false;
        }

        if (_reconnectHandler is not null)
        {
            _logger.LogInformation("MQTT connection failure ('{code}'); attempting to reconnect", ConnectResponse);
            // The code is cleared before the handler runs, so a later call returns false until a
            // new NotAuthorized is recorded; true is returned even with no handler set.
            ConnectResponse = default;
            await _reconnectHandler().ConfigureAwait(false);
        }

        return true;
    }
}
