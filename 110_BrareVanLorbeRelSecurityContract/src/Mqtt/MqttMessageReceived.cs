/*
 * Carries one received MQTT message as its topic and payload text, both set at construction.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Mqtt
{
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
}
