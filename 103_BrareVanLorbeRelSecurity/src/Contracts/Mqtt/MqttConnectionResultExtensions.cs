/*
 * Translates MQTTnet's connect result codes into this library's own MqttResponseCode enum, so the
 * rest of the code can work with MqttResponseCode rather than the MQTTnet type. Each listed code
 * maps to the member of the same name, and the conversion is a pure switch with no state.
 */
using MQTTnet.Client;
using BrareVan.LorbeRel.Security.Mqtt;

namespace BrareVan.LorbeRel.Security.Contracts.Mqtt;

public static class MqttConnectionResultExtensions
{
    /// <summary>
    /// As an extension method it is called on a code value itself; for example,
    /// MqttClientConnectResultCode.Banned.ConvertToMqttResponseCode() returns
    /// MqttResponseCode.Banned.
    /// </summary>
    public static MqttResponseCode ConvertToMqttResponseCode(this MqttClientConnectResultCode code)
    {
        // Any value not listed, such as an integer cast to the enum that names no member, falls to
        // the discard arm and becomes UnspecifiedError instead of throwing; mapping a further code
        // needs a matching MqttResponseCode member and its own arm here.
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
            _ => MqttResponseCode.UnspecifiedError,
        };
    }
}
