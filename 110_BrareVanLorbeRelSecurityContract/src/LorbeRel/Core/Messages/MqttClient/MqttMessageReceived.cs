/*
 * Immutable pair of an MQTT topic and its payload text, both stored without any validation.
 */
namespace LorbeRel.Core.Messages.MqttClient;

public class MqttMessageReceived
{
    public MqttMessageReceived(string topic, string payload)
    {
        Topic = topic;
        Payload = payload;
    }

    public string Topic { get; }

    public string Payload { get; }
}
