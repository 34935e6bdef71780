/*
 * Implements the library's client facade over one MQTTnet client, combining the connector,
 * restorer, subscriber and connection policy. Construction hooks MQTTnet's received, connected and
 * disconnected events plus the system network-availability event, and Dispose unhooks them.
 * Connect returns early when already connected as the same user. It refuses when the probe finds
 * no internet or the policy has paused reconnection, and otherwise waits for the policy's delay
 * before delegating. Each connected event triggers a topic subscription, disconnected events go to
 * the restorer, and incoming payloads are decoded as UTF-8 and raised as MessageReceived.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Mqtt.Contracts;
using MQTTnet;
using MQTTnet.Protocol;
using BrareVan.LorbeRel.Mqtt.Implementation.Connection;
using BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;
using BrareVan.LorbeRel.Mqtt.Implementation.Messaging;

using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Mqtt.Implementation;

internal class MqttClient : Contracts.IMqttClient, IDisposable
{
    private readonly MQTTnet.IMqttClient _netClient;
    private readonly IConnectionInitiator _connector;
    private readonly IConnectionRestorer _reconnector;
    private readonly ISubscriber _subscriber;
    private readonly IConnectionPolicy _connectionPolicy;
    private readonly IClientOptionsProvider _clientOptionsProvider;
    private readonly IInternetConnectivityProbe _connectivityProbe;
    private readonly IErrorReporter _errorReporter;
    private readonly ILogger<MqttClient> _logger;

    /// <summary>
    /// Raised from a Task.Run work item; exceptions thrown by handlers are caught and reported in
    /// OnMessageReceived rather than propagated to MQTTnet.
    /// </summary>
    public event EventHandler<MqttMessage> MessageReceived;

    public MqttClient(
        MQTTnet.IMqttClient netClient,
        IConnectionInitiator connector,
        IConnectionRestorer reconnector,
        ISubscriber subscriber,
        IConnectionPolicy connectionPolicy,
        IClientOptionsProvider clientOptionsProvider,
        IInternetConnectivityProbe connectivityProbe,
        IErrorReporter errorReporter,
        ILogger<MqttClient> logger)
    {
        _netClient = netClient;
        _connector = connector;
        _reconnector = reconnector;
        _subscriber = subscriber;
        _connectionPolicy = connectionPolicy;
        _clientOptionsProvider = clientOptionsProvider;
        _connectivityProbe = connectivityProbe;
        _errorReporter = errorReporter;
        _logger = logger;
        // Handlers are attached here, so the instance must be disposed to detach them; the static
        // NetworkChange event otherwise keeps a reference to this instance.
        RegisterEventHandlers();
    }

    public bool IsConnected => _netClient.IsConnected;

    public async Task Publish(string topic, object message, CancellationToken ct = default)
    {
        var mqttMessage = BuildMessage(topic, message);

        // Publish exceptions are not caught and reach the caller; a null result is logged as
        // UnspecifiedError.
        var publishResult = await _netClient.PublishAsync(mqttMessage, ct).ConfigureAwait(false);

        _logger.LogInformation(
            "Published MQTT message to topic {Topic} with reason code {ReasonCode}",
            topic,
            publishResult?.ReasonCode ?? MqttClientPublishReasonCode.UnspecifiedError);
    }

    public async Task<MqttResponseCode> Connect(MqttConnectionParameters parameters, CancellationToken ct = default)
    {
        // Already connected as the same user counts as success without reconnecting; otherwise the
        // call continues toward a full connect that rebuilds the options.
        if (_clientOptionsProvider.HasSameUserName(parameters) && IsConnected)
        {
            return MqttResponseCode.Success;
        }

        if (!_connectivityProbe.HasInternetConnection() || _connectionPolicy.IsReconnectionPaused)
        {
            _logger.LogWarning("Skipping MQTT connect — internet adapter is unavailable/reconnection is paused");
            return MqttResponseCode.Failure;
        }

        // The delay runs before every real connect attempt; any exception from it reaches the
        // caller, since it sits outside the connector's catch.
        await _connectionPolicy.EnforceDelay(ct).ConfigureAwait(false);

        return await _connector.Connect(parameters, ct).ConfigureAwait(false);
    }

    public Task Disconnect(CancellationToken ct = default) => _connector.Disconnect(ct);

    public Task Subscribe(CancellationToken ct = default) => _subscriber.SubscribeToAllTopics(ct);

    public void SetReconnectionHandler(Func<Task> handler) => _connectionPolicy.SetReconnectionHandler(handler);

    /// <summary>
    /// No cancellation token is passed, so a subscription started by a connected event cannot be
    /// cancelled from here.
    /// </summary>
    private Task OnConnected(MqttClientConnectedEventArgs eventArgs) => _subscriber.SubscribeToAllTopics();

    private Task OnDisconnected(MqttClientDisconnectedEventArgs eventArgs) => _reconnector.HandleUnexpectedDisconnection(eventArgs);

    /// <summary>
    /// The message object is serialised to JSON with default serializer options and sent with QoS
    /// 1.
    /// </summary>
    private static MqttApplicationMessage BuildMessage(string topic, object message) =>
        new MqttApplicationMessageBuilder()
            .WithTopic(topic)
            .WithPayload(JsonSerializer.Serialize(message))
            .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
            .Build();

    private void RegisterEventHandlers()
    {
        _netClient.ApplicationMessageReceivedAsync += OnMessageReceived;
        _netClient.ConnectedAsync += OnConnected;
        _netClient.DisconnectedAsync += OnDisconnected;

        NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs eventArgs)
    {
        if (eventArgs.IsAvailable)
        {
            // Only regained availability is forwarded; loss of the network is not handled here.
            _reconnector.HandleNetworkRecovery();
        }
    }

    private async Task OnMessageReceived(MqttApplicationMessageReceivedEventArgs eventArgs)
    {
        try
        {
            // The whole payload is decoded as UTF-8, so the length logged below counts characters
            // of the decoded string, not payload bytes.
            var payload = Encoding.UTF8.GetString(eventArgs.ApplicationMessage.Payload);

            _logger.LogInformation(
                "Received MQTT message from topic {Topic} with payload length {Length}",
                eventArgs.ApplicationMessage.Topic,
                payload.Length);

            // Awaiting Task.Run moves handler work off the calling thread but still holds
            // MQTTnet's callback until every handler returns; their exceptions land in the catch
            // below.
            await Task.Run(() => MessageReceived?.Invoke(
                this,
                new MqttMessage(eventArgs.ApplicationMessage.Topic, payload)
            )).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // The topic is read again from eventArgs, so a failure is reported with its topic even
            // when decoding failed.
            _errorReporter.Report(exception,
                "Error processing MQTT message from topic {Topic}",
                eventArgs.ApplicationMessage.Topic);
        }
    }

    /// <summary>
    /// Mirrors RegisterEventHandlers; calling it twice does no harm, since removing a delegate that
    /// is not attached has no effect.
    /// </summary>
    public void Dispose()
    {
        _netClient.ApplicationMessageReceivedAsync -= OnMessageReceived;
        _netClient.ConnectedAsync -= OnConnected;
        _netClient.DisconnectedAsync -= OnDisconnected;

        NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
    }
}
