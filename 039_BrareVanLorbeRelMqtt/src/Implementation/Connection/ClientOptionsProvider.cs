/*
 * Builds and caches the MQTTnet connection options for one set of connection parameters. The
 * options cover the TCP endpoint, client id, credentials, a clean session, MQTT 3.1.1, and TLS 1.2
 * or 1.3, with server certificate checks handed to the injected validator. Callers read the result
 * through MqttClientOptions after BuildMqttClientOptions has run. HasSameUserName compares against
 * it, and ClearOptions drops it again.
 */
using System.Net.Sockets;
using System.Security.Authentication;
using BrareVan.LorbeRel.Mqtt.Contracts;
using MQTTnet;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal class ClientOptionsProvider : IClientOptionsProvider
{
    private readonly IMqttCertificateValidator _certificateValidator;

    public ClientOptionsProvider(
        IMqttCertificateValidator certificateValidator)
    {
        _certificateValidator = certificateValidator;
    }

    /// <summary>
    /// Null until BuildMqttClientOptions runs and null again after ClearOptions; each build
    /// replaces the previous value.
    /// </summary>
    public MqttClientOptions MqttClientOptions { get; private set; }

    public void BuildMqttClientOptions(MqttConnectionParameters connectionParameters)
    {
        MqttClientOptions = new MqttClientOptionsBuilder()
            .WithTcpServer(
                connectionParameters.Endpoint.Host,
                connectionParameters.Endpoint.Port,
                AddressFamily.Unspecified)
            .WithClientId(connectionParameters.AppUserId)
            .WithCredentials(connectionParameters.UserName, connectionParameters.Password)
            .WithCleanSession(true)
            .WithProtocolVersion(MQTTnet.Formatter.MqttProtocolVersion.V311)
            .WithTlsOptions(tlsBuilder =>
            {
                // The configured endpoint host is captured here and passed to the validator,
                // together with the chain and policy errors, on each TLS handshake.
                tlsBuilder.WithCertificateValidationHandler(
                            args => IsCertificateValid(args, connectionParameters.Endpoint.Host))
                          .UseTls(true)
                          .WithSslProtocols(SslProtocols.Tls12 | SslProtocols.Tls13);
            })
            .Build();
    }

    /// <summary>
    /// With no cached options the left side is null, so this returns false unless the new user name
    /// is also null, in which case null == null gives true.
    /// </summary>
    public bool HasSameUserName(MqttConnectionParameters connectionParameters) =>
        MqttClientOptions?.Credentials?.GetUserName(MqttClientOptions) ==
        connectionParameters.UserName;

    public void ClearOptions() => MqttClientOptions = null;

    private bool IsCertificateValid(MqttClientCertificateValidationEventArgs args, string endpointHost)
    {
        return _certificateValidator.IsValid(args.Chain, args.SslPolicyErrors, endpointHost);
    }
}
