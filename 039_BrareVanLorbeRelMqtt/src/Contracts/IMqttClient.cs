using System;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

/// <summary>
/// Represents a thread-safe MQTT client with automatic reconnection, message batching, and subscription management.
/// All public methods are thread-safe and can be called from multiple threads simultaneously.
/// </summary>
/// <remarks>
/// <para><strong>Thread Safety:</strong></para>
/// <para>
/// This interface guarantees thread-safe operation for all public methods.
/// Internal synchronization is achieved using SemaphoreSlim and lock statements.
/// </para>
/// <para><strong>Concurrent Operations:</strong></para>
/// <list type="bullet">
/// <item><description>Multiple threads can call Connect() simultaneously - subsequent calls wait for the first to complete</description></item>
/// <item><description>Publish() operations are batched and queued, preventing race conditions</description></item>
/// <item><description>Subscribe()/Unsubscribe() operations are serialized to prevent concurrent subscription changes</description></item>
/// <item><description>Automatic reconnection is synchronized with manual operations</description></item>
/// </list>
/// </remarks>
public interface IMqttClient
{
    /// <summary>
    /// Gets whether the client is currently connected to the broker.
    /// Thread-safe property that reflects the current connection state.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Asynchronously connects to an MQTT broker using the provided connection parameters.
    /// This method is thread-safe - concurrent calls will wait for the first connection attempt to complete.
    /// </summary>
    /// <param name="connectionParameters">Connection parameters including endpoint, authentication, and expiry information.</param>
    /// <param name="ct">Cancellation token to abort the connection attempt.</param>
    /// <returns>A task that returns the connection result code indicating success or specific failure reason.</returns>
    Task<MqttResponseCode> Connect(MqttConnectionParameters connectionParameters, CancellationToken ct = default);

    /// <summary>
    /// Asynchronously disconnects from the MQTT broker.
    /// Thread-safe operation that will temporarily pause automatic reconnection until reconnection is complete.
    /// </summary>
    /// <param name="ct">Cancellation token to abort the disconnection attempt or speed up the disconnect.</param>
    /// <returns>A task representing the asynchronous disconnect operation.</returns>
    Task Disconnect(CancellationToken ct = default);

    /// <summary>
    /// Asynchronously publishes a message to the specified topic.
    /// This method is thread-safe and uses message batching for improved performance.
    /// Multiple concurrent calls are safely queued and processed in batches.
    /// Note: Publishing does not require an active connection - messages are queued locally if disconnected
    /// and will be sent when the connection is restored.
    /// </summary>
    /// <param name="topic">The MQTT topic to publish the message to.</param>
    /// <param name="message">The message payload as an object.</param>
    /// <param name="ct">Cancellation token to abort the publish operation.</param>
    /// <returns>A task representing the asynchronous publish operation.</returns>
    Task Publish(string topic, object message, CancellationToken ct = default);

    /// <summary>
    /// Asynchronously subscribes to MQTT topics using tags from the configured subscription tag provider.
    /// This method is thread-safe - concurrent subscribe/unsubscribe operations are serialized using a semaphore.
    /// Multiple concurrent calls to Subscribe will not result in race conditions or lost subscriptions.
    /// </summary>
    /// <param name="ct">Cancellation token to abort the subscription operation.</param>
    /// <returns>A task representing the asynchronous subscribe operation.</returns>
    Task Subscribe(CancellationToken ct = default);

    /// <summary>
    /// Sets the reconnection handler to be invoked when the client is unauthorized with the current connection parameters.
    /// Triggered on MQTT response codes: <see cref="MQTTnet.MqttClientConnectResultCode.BadUserNameOrPassword"/>, and <see cref="MQTTnet.MqttClientConnectResultCode.NotAuthorized"/>.
    /// </summary>
    /// <param name="handler">The handler function to create a new or updated <see cref="MqttConnectionParameters"/>.</param>
    void SetReconnectionHandler(Func<Task> handler);
    /// <summary>
    /// Event raised when a message is received on any subscribed MQTT topic.
    /// The event handler will be called on MQTT network thread - avoid blocking operations.
    /// </summary>
    event EventHandler<MqttMessage> MessageReceived;
}
