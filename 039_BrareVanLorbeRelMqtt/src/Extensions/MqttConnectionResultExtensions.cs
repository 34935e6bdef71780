using MQTTnet;
using BrareVan.LorbeRel.Mqtt.Contracts;

namespace BrareVan.LorbeRel.Mqtt.Extensions;

/// <summary>
/// Extension methods that convert MQTTnet-specific connection result codes to solution specific <see cref="MqttResponseCode"/> codes
/// for upper decision making layers.
/// </summary>
public static class MqttConnectionResultExtensions
{
    /// <summary>
    /// Converts an MQTTnet <see cref="MqttClientConnectResultCode"/> to solution specific <see cref="MqttResponseCode"/>.
    /// </summary>
    public static MqttResponseCode ToMqttResponseCode(
        this MqttClientConnectResultCode code) =>
        code switch
        {
            MqttClientConnectResultCode.Success => MqttResponseCode.Success,
            MqttClientConnectResultCode.BadUserNameOrPassword
            or MqttClientConnectResultCode.NotAuthorized
                => MqttResponseCode.NotAuthorized,
            _ => MqttResponseCode.Failure
        };
}
