namespace BrareVan.LorbeRel.Security.Contracts.Mqtt
{
    /// <summary>
    /// Asks the MQTT client to subscribe to its topics again.
    /// </summary>
    public sealed record MqttSubscriptionRequested;
}
