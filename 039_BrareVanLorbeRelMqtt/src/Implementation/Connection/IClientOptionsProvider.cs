/*
 * Holds the MQTTnet client options built from connection parameters, which reconnects reuse until
 * they are cleared.
 */
using MQTTnet;
using BrareVan.LorbeRel.Mqtt.Contracts;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal interface IClientOptionsProvider
{
    MqttClientOptions? MqttClientOptions { get; }

    void BuildMqttClientOptions(MqttConnectionParameters connectionParameters);

    void ClearOptions();

    bool HasSameUserName(MqttConnectionParameters connectionParameters);
}
