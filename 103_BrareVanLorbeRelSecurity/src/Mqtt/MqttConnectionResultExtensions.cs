/*
 * Maps MQTTnet connect result codes to the app's own `MqttResponseCode` by matching member names,
 * so the app's enum does not depend on MQTTnet numbering. Every result MQTTnet can report for a
 * connect, whether from a 3.1.1 or a version 5 broker, has a matching app code, and the MQTT
 * client returns these codes to callers of `Connect`.
 */
using MQTTnet;
using BrareVan.LorbeRel.Security.Contracts.Mqtt;

namespace BrareVan.LorbeRel.Security.Mqtt;

public static class MqttConnectionResultExtensions
{
    public static MqttResponseCode ConvertToMqttResponseCode(this MqttClientConnectResultCode code)
    {
        // Any value not listed, such as a member added to MQTTnet later, falls to
        // `UnspecifiedError` and cannot be told apart from a real unspecified error, so a new
        // MQTTnet result needs a matching case here and in `MqttResponseCode`.
        return code switch
        {
            MqttClientConnectResultCode.Success => MqttResponseCode.Success,
            MqttClientConnectResultCode.UnspecifiedError => MqttResponseCode.UnspecifiedError,
            MqttClientConnectResultCode.MalformedPacket => MqttResponseCode.MalformedPacket,
            MqttClientConnectResultCode.ProtocolError => MqttResponseCode.ProtocolError,
            MqttClientConnectResultCode.ImplementationSpecificError => MqttResponseCode.ImplementationSpecificError,
            MqttClientConnectResultCode.UnsupportedProtocolVersion => MqttResponseCode.UnsupportedProtocolVersion,
            MqttClientConnectResultCode.ClientIdentifierNotValid => MqttResponseCode.ClientIdentifierNotValid,
            MqttClientConnectResultCode.BadUserNameOrPassword => MqttResponseCode.BadUserNameOrPassword,
            MqttClientConnectResultCode.NotAuthorized => MqttResponseCode.NotAuthorized,
            MqttClientConnectResultCode.ServerUnavailable => MqttResponseCode.ServerUnavailable,
            MqttClientConnectResultCode.ServerBusy => MqttResponseCode.ServerBusy,
            MqttClientConnectResultCode.Banned => MqttResponseCode.Banned,
            MqttClientConnectResultCode.BadAuthenticationMethod => MqttResponseCode.BadAuthenticationMethod,
            MqttClientConnectResultCode.TopicNameInvalid => MqttResponseCode.TopicNameInvalid,
            MqttClientConnectResultCode.PacketTooLarge => MqttResponseCode.PacketTooLarge,
            MqttClientConnectResultCode.QuotaExceeded => MqttResponseCode.QuotaExceeded,
            MqttClientConnectResultCode.PayloadFormatInvalid => MqttResponseCode.PayloadFormatInvalid,
            MqttClientConnectResultCode.RetainNotSupported => MqttResponseCode.RetainNotSupported,
            MqttClientConnectResultCode.QoSNotSupported => MqttResponseCode.QoSNotSupported,
            MqttClientConnectResultCode.UseAnotherServer => MqttResponseCode.UseAnotherServer,
            MqttClientConnectResultCode.ServerMoved => MqttResponseCode.ServerMoved,
            MqttClientConnectResultCode.ConnectionRateExceeded => MqttResponseCode.ConnectionRateExceeded,
            _ => MqttResponseCode.UnspecifiedError // Default case
        };
    }
}
