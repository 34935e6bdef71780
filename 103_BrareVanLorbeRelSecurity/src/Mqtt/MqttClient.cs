/*
 * Wraps an MQTTnet client so the app can connect with opt-in credentials, subscribe to topics
 * gathered from tag providers, publish JSON messages and receive messages as a .NET event.
 * `Connect` needs a reconnect strategy set through `SetMqttReconnectStrategy` first; without one
 * it returns `UnspecifiedError`, and the reconnect paths do nothing. The shared state is
 * `_vpnState`, which `Handle` writes and `WaitForVpnConnection` polls, the failure count and
 * connect response held by the strategy, and the options held by the options provider, which
 * `Disconnect` clears to stop automatic reconnects. Reconnects start from the broker's disconnect
 * event or from the network becoming available again. The constructor attaches handlers that
 * `Dispose` detaches.
 */
using MediatR;
using MQTTnet;
using MQTTnet.Packets;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Mqtt;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Security.Mqtt;

internal class MqttClient : IMqttClient, IEventHandler<VpnConnectionStateChanged>
{
    private readonly MqttLogger _logger;
    private readonly IEventTarget _events;
    private readonly IEnumerable<INotificationCenterTagProvider> _notificationCenterTagProviders;
    private readonly MQTTnet.IMqttClient _mqttClient;
    private readonly IMqttErrorHandler _errorHandler;
    private readonly IMqttClientOptionsProvider _mqttClientOptionsProvider;
    /// <summary>
    /// Not readonly and null until `SetMqttReconnectStrategy` runs, so each path that uses it
    /// either checks for null or runs only after such a check.
    /// </summary>
    private IMqttReconnectStrategy _mqttReconnectStrategy;
    /// <summary>
    /// Written only by `Handle` and read by the polling loop in `WaitForVpnConnection`, so
    /// connection attempts stall while the VPN is changing state.
    /// </summary>
    private VpnState _vpnState;
    /// <summary>
    /// Poll interval in milliseconds, so the one-minute VPN wait in `OnConnectionClosed` polls up
    /// to about 120 times before its token cancels.
    /// </summary>
    private const int WaitForVpnConnectionDelay = 500;
    private static readonly TimeSpan _vpnWaitTimeout = TimeSpan.FromMinutes(1);
    private static readonly TimeSpan _reconnectTimeout = TimeSpan.FromMinutes(1);
    public event EventHandler<MqttMessageReceived> MqttMessageReceived;

    public MqttClient(IEnumerable<INotificationCenterTagProvider> notificationCenterTagProviders, MQTTnet.IMqttClient mqttClient,
        IMqttErrorHandler errorHandler, MqttLogger mqttLogger, IMqttClientOptionsProvider mqttClientOptionsProvider, IEventTarget events)
    {
        _notificationCenterTagProviders = notificationCenterTagProviders;
        _mqttClient = mqttClient;
        _errorHandler = errorHandler;
        _logger = mqttLogger;
        _mqttClientOptionsProvider = mqttClientOptionsProvider;
        _events = events;
        // An in-process `MqttSubscriptionRequested` event re-runs `Subscribe`, so providers can
        // add topics without a reconnect.
        _events.Subscribe<MqttSubscriptionRequested>(HandleSubscriptionRequest);

        _mqttClient.ApplicationMessageReceivedAsync += OnMqttMessageReceived;
        _mqttClient.ConnectedAsync += OnConnectedToMqtt;
        _mqttClient.DisconnectedAsync += OnConnectionClosed;
        // `NetworkChange` is a static event, so it keeps this instance alive until `Dispose`
        // removes the handler.
        NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        _vpnState = notification.State.State;

        // Only the settled states clear the backoff count; `Connecting` and `Disconnecting` leave
        // it as it is.
        if (_vpnState is VpnState.Connected or VpnState.Disconnected)
        {
            _mqttReconnectStrategy?.ResetFailedConnectionsCount();
        }

        return Task.CompletedTask;
    }

    public bool IsConnected => _mqttClient.IsConnected;

    public async Task<MqttResponseCode> Connect(Messages.OptIn optInData, string appUserId, CancellationToken token)
    {
        try
        {
            _logger.LogInformationForReport("Connecting to MQTT. Connected={isConnected}.", _mqttClient.IsConnected);

            // Already connected with the same user name counts as success and skips any new
            // attempt; a different user name falls through and rebuilds the options.
            if (_mqttClientOptionsProvider.CredentialsUserNameIsValid(optInData) && _mqttClient?.IsConnected == true)
            {
                return MqttResponseCode.Success;
            }

            if (_mqttReconnectStrategy == null)
            {
                _logger.LogWarning("Reconnect strategy missing, aborting MQTT connection.");
                return MqttResponseCode.UnspecifiedError;
            }

            // Options are rebuilt on every call, so a changed endpoint, password or feature flag
            // applies to this attempt.
            _mqttClientOptionsProvider.BuildMqttClientOptions(optInData, appUserId);
            _mqttReconnectStrategy.ResetConnectionResponse();
            // If the token is cancelled during the VPN wait or the delay below, an
            // `OperationCanceledException` reaches the general catch and counts as a connection
            // failure.
            await WaitForVpnConnection(token).ConfigureAwait(false);

            if (_mqttReconnectStrategy.IsReconnectPaused)
            {
                _logger.LogWarning("MQTT reconnect is paused; skipping reconnect attempt.");
                return MqttResponseCode.ReconnectPaused;
            }

            // The backoff delay comes from the strategy, which grows or resets it through the
            // increment and reset calls in this class.
            await Task.Delay(_mqttReconnectStrategy.GetReconnectDelay(), token).ConfigureAwait(false);

            if (_mqttClientOptionsProvider.MqttClientOptions == null)
            {
                _mqttReconnectStrategy.IncrementConnectionFailureCount();
                _logger.LogWarning("MQTT ClientOptions was not built successfully as it is null at connection to MQTT stage.");

                return MqttResponseCode.UnspecifiedError;
            }

            var response = await _mqttClient.ConnectAsync(_mqttClientOptionsProvider.MqttClientOptions, token).ConfigureAwait(false);

            // On a broker refusal the failure count is raised and the MQTTnet code is mapped; on
            // success the count is reset before the mapped `Success` is returned.
            if (response.ResultCode != MqttClientConnectResultCode.Success)
            {
                _mqttReconnectStrategy.IncrementConnectionFailureCount();
                return response.ResultCode.ConvertToMqttResponseCode();
            }

            _mqttReconnectStrategy.ResetFailedConnectionsCount();
            _logger.LogInformationForReport("Connected to MQTT successfully.");

            return response.ResultCode.ConvertToMqttResponseCode();
        }
        catch (Exception ex)
        {
            // Any thrown error, including a cancellation, increments the failure count and is
            // reported as `UnspecifiedError`.
            HandleConnectionFailure(ex);

            return MqttResponseCode.UnspecifiedError;
        }
    }

    public async Task Disconnect()
    {
        try
        {
            _logger.LogInformation("Attempting to disconnect from MQTT.");

            // Options are cleared before disconnecting because `OnConnectionClosed` returns early
            // when they are null, so a disconnect asked for here is not followed by a reconnect.
            _mqttClientOptionsProvider.ClearOptions();
            await _mqttClient.DisconnectAsync().ConfigureAwait(false);

            _logger.LogInformation("Disconnected from MQTT successfully.");
        }
        catch (Exception ex)
        {
            _errorHandler.HandleError(ex, "Attempt to disconnect from MQTT failed");
        }
    }

    public async Task Publish(string topic, object message)
    {
        // The message is serialized to JSON and sent with QoS 1, so the broker may deliver it more
        // than once.
        var mqttMessage = new MqttApplicationMessageBuilder()
            .WithTopic(topic)
            .WithPayload(JsonSerializer.Serialize(message))
            .WithQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)
            .Build();

        var response = await _mqttClient.PublishAsync(mqttMessage).ConfigureAwait(false);

        // A null response is logged as `UnspecifiedError`; publish exceptions are not caught here
        // and reach the caller.
        _logger.LogInformation("MQTT message published, result={resultReasonCode}", response?.ReasonCode ?? MqttClientPublishReasonCode.UnspecifiedError);
    }

    public async Task Subscribe()
    {
        try
        {
            // Returns quietly when offline, because `OnConnectedToMqtt` calls this again once a
            // connection is made.
            if (!_mqttClient.IsConnected)
            {
                return;
            }

            // If one provider's task fails, `Task.WhenAll` throws and the catch below reports it,
            // so no topics are subscribed in that call.
            var topics = await GetMqttSubscriptionTopics().ConfigureAwait(false);

            if (topics.Length == 0)
            {
                _logger.LogWarning("No MQTT topics to subscribe to.");
                return;
            }

            _logger.LogInformation("Subscribing to {count} MQTT topics.", topics.Length);
            var subscribeOptions = new MqttClientSubscribeOptionsBuilder();
            // Every topic gets its own filter at QoS 1 and all are sent in one subscribe request.
            topics.ForEach(topic =>
                subscribeOptions.WithTopicFilter(f => f.WithTopic(topic).WithAtLeastOnceQoS()));

            await _mqttClient.SubscribeAsync(subscribeOptions.Build()).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _errorHandler.HandleError(ex, "Subscribing to MQTT topics failed");
        }
    }

    public void SetMqttReconnectStrategy(IMqttReconnectStrategy mqttReconnectStrategy)
    {
        _mqttReconnectStrategy = mqttReconnectStrategy;
    }

    /// <summary>
    /// Options use a clean session, so the broker drops subscriptions on each connect; subscribing
    /// again after every connect, including reconnects, restores them.
    /// </summary>
    private async Task OnConnectedToMqtt(MqttClientConnectedEventArgs e)
    {
        await Subscribe().ConfigureAwait(false);
    }

    private async Task ConnectWithOldCredentials(CancellationToken cancellationToken)
    {
        // Skips when already connected, when options were cleared (for example by `Disconnect`),
        // or when the strategy holds no previous connect response.
        if (_mqttClient.IsConnected || _mqttClientOptionsProvider.MqttClientOptions == null || _mqttReconnectStrategy?.ConnectResponse == null)
        {
            _logger.LogWarning("Reconnect skipped: ClientConnected={ClientConnected}, OptionsSet={OptionsSet}, PreviousResponse={PreviousResponse}", _mqttClient.IsConnected, _mqttClientOptionsProvider.MqttClientOptions != null, _mqttReconnectStrategy?.ConnectResponse ?? MqttClientConnectResultCode.UnspecifiedError);
            return;
        }

        try
        {
            _logger.LogInformationForReport("Previous MQTT connection response: '{previousResponse}'. Attempting to reconnect...", _mqttReconnectStrategy.ConnectResponse);
            // This differs from `Connect`: it reuses the stored options without rebuilding them,
            // and it adds no backoff delay of its own.
            _mqttReconnectStrategy.ResetConnectionResponse();
            await WaitForVpnConnection(cancellationToken).ConfigureAwait(false);

            if (_mqttReconnectStrategy.IsReconnectPaused)
            {
                _logger.LogWarning("Reconnect is paused; skipping reconnect delay and attempt.");
                return;
            }

            var response = await _mqttClient.ConnectAsync(_mqttClientOptionsProvider.MqttClientOptions, cancellationToken)
                .ConfigureAwait(false);

            if (response.ResultCode != MqttClientConnectResultCode.Success)
            {
                // Passes the refusal code to the strategy, unlike `Connect`, so the strategy can
                // react to the specific reason.
                _mqttReconnectStrategy.IncrementConnectionFailureCount(response.ResultCode);
                _logger.LogWarning("MQTT connection failed with result code {resultCode}.", response.ResultCode);

                return;
            }

            _mqttReconnectStrategy.ResetFailedConnectionsCount();
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            // Only cancellation of this method's own token is logged and not counted; other
            // cancellations fall to the general catch and count as failures.
            _logger.LogWarning("MQTT connection attempt canceled.");
        }
        catch (Exception ex)
        {
            HandleConnectionFailure(ex);
        }
    }

    /// <summary>
    /// Reconnect sequence: wait up to one minute for the VPN to settle, stop if the strategy is
    /// paused, wait the backoff delay, let the strategy try its own unauthorized-case reconnect,
    /// and otherwise reconnect with the stored options within one minute.
    /// </summary>
    private async Task OnConnectionClosed(MqttClientDisconnectedEventArgs e)
    {
        _logger.LogWarning("MQTT connection closed due to {reason}.", e.Reason);

        if (_mqttClientOptionsProvider.MqttClientOptions == null || _mqttReconnectStrategy == null)
        {
            return;
        }

        using var vpnWaitCts = new CancellationTokenSource(_vpnWaitTimeout);
        await WaitForVpnConnection(vpnWaitCts.Token).ConfigureAwait(false);

        if (_mqttReconnectStrategy.IsReconnectPaused)
        {
            _logger.LogWarning("Reconnect is paused; skipping reconnect delay and attempt.");
            return;
        }

        // This delay uses `CancellationToken.None`, so it always runs to its full length.
        await Task.Delay(_mqttReconnectStrategy.GetReconnectDelay(), CancellationToken.None)
            .ConfigureAwait(false);

        // A true result means the strategy dealt with the reconnect itself, so the reconnect with
        // old credentials is skipped.
        if (await _mqttReconnectStrategy.TryReconnectOnUnauthorized().ConfigureAwait(false))
        {
            return;
        }

        using var reconnectCts = new CancellationTokenSource(_reconnectTimeout);
        await ConnectWithOldCredentials(reconnectCts.Token).ConfigureAwait(false);
    }

    private async Task OnMqttMessageReceived(MqttApplicationMessageReceivedEventArgs e)
    {
        try
        {
            // The payload is decoded as UTF-8, so the logged length counts characters, not bytes.
            var message = Encoding.UTF8.GetString(e.ApplicationMessage.Payload);
            _logger.LogInformation("MQTT message received from topic {topic} with payload length {length}.",
                e.ApplicationMessage.Topic, message.Length);

            // Subscribers run on the thread pool and the task is awaited, so an exception thrown
            // by a subscriber reaches the catch below.
            await Task.Run(() =>
            {
                MqttMessageReceived?.Invoke(this, new MqttMessageReceived(e.ApplicationMessage.Topic, message));
            }).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _errorHandler.HandleError(ex, "Error processing MQTT message from {topic}.", e.ApplicationMessage.Topic);
        }
    }

    private async Task WaitForVpnConnection(CancellationToken token)
    {
        // Returns at once for any state other than the two changing states; cancelling the token
        // throws out of the delay.
        while (_vpnState is VpnState.Connecting or VpnState.Disconnecting)
        {
            await Task.Delay(WaitForVpnConnectionDelay, token).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Does nothing when no strategy is set; otherwise it raises the failure count and passes the
    /// updated count to the error handler, both as a value and as the log argument.
    /// </summary>
    private void HandleConnectionFailure(Exception ex)
    {
        if (_mqttReconnectStrategy == null)
        {
            return;
        }

        _mqttReconnectStrategy.IncrementConnectionFailureCount();
        var attemptCount = _mqttReconnectStrategy.FailedConnectionCount;

        _errorHandler.HandleConnectionError(ex, attemptCount, "MQTT connection failed (attempt {attemptCount})",
            attemptCount);
    }

    private async Task<string[]> GetMqttSubscriptionTopics()
    {
        // Providers are queried at the same time and their tag arrays are joined in provider
        // order, so `["a","b"]` and `["c"]` give `["a","b","c"]`; duplicate tags are kept.
        return (await Task.WhenAll(_notificationCenterTagProviders.Select(x => x.GetTagsToSubscribe())).ConfigureAwait(false)).SelectMany(x => x).ToArray();
    }

    private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
    {
        // Network loss is ignored; only the return of the network triggers anything.
        if (!e.IsAvailable || _mqttReconnectStrategy == null)
        {
            return;
        }

        _logger.LogInformation("Network is now available; resetting MQTT reconnect backoff and attempting to reconnect.");
        // The backoff is reset before reconnecting, so recovery does not wait behind delays built
        // up while the network was down.
        _mqttReconnectStrategy.ResetFailedConnectionsCount();
        // Started without awaiting and without a delay or cancellation token;
        // `ConnectWithOldCredentials` still skips when already connected or when options are
        // cleared.
        ConnectWithOldCredentials(CancellationToken.None).SafeIgnore();
    }
    
    private Task HandleSubscriptionRequest(MqttSubscriptionRequested arg)
    {
        return Subscribe();
    }

    public void Dispose()
    {
        _events.Unsubscribe<MqttSubscriptionRequested>(HandleSubscriptionRequest);

        _mqttClient.ApplicationMessageReceivedAsync -= OnMqttMessageReceived;
        _mqttClient.ConnectedAsync -= OnConnectedToMqtt;
        _mqttClient.DisconnectedAsync -= OnConnectionClosed;
        NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
    }
}
