/*
 * Contract for an MQTT client that connects with opt-in data and an app user id, publishes to
 * topics, subscribes, raises MqttMessageReceived for incoming messages, and accepts a reconnect
 * callback.
 */
using BrareVan.LorbeRel.Security.Mqtt;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Messages.MqttClient;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.MqttClient;

public interface IMqttClient
{
    bool IsConnected { get; }

    Task<MqttResponseCode> ConnectAsync(OptIn optInData, string appUserId, CancellationToken cancellationToken);

    Task DisconnectAsync();

    /// <summary>
    /// Any object is accepted as the payload; the interface sets no message type.
    /// </summary>
    Task PublishAsync(string topic, object message);

    Task SubscribeAsync();

    void SetReconnectHandler(Func<Task> reconnectHandler);

    event EventHandler<MqttMessageReceived> MqttMessageReceived;
}
