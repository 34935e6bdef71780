/*
 * Builds and keeps the MQTTnet connection options from opt-in data: the TCP endpoint, the app user
 * id as client id, the user name and password, a clean session, MQTT 3.1.1, and TLS with the
 * protocol set in `Consts`. The built options stay in `MqttClientOptions` until `ClearOptions`
 * sets them to null, and the MQTT client reads that null as "do not reconnect".
 */
using MQTTnet;
using MQTTnet.Formatter;
using System.Net.Security;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Security.Mqtt;

internal class MqttClientOptionsProvider : IMqttClientOptionsProvider
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ICertificateValidator _certificateValidator;

    private readonly IDomainRotationFacade _domainRotationFacade;

    public MqttClientOptionsProvider(IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ICertificateValidator certificateValidator,
        IDomainRotationFacade domainRotationFacade)
    {
        _featureConfig = featureConfig;
        _certificateValidator = certificateValidator;
        _domainRotationFacade = domainRotationFacade;
    }

    public MqttClientOptions MqttClientOptions { get; private set; }

    public void BuildMqttClientOptions(Messages.OptIn optInData, string appUserId)
    {
        // The flag is read once per build and captured by the validation lambda, so a config
        // change applies only from the next `BuildMqttClientOptions` call.
        bool shouldSkipValidation = _featureConfig.CurrentValue.BypassNc;
        MqttClientOptions = new MqttClientOptionsBuilder()
            .WithTcpServer(optInData.Endpoint.Host, optInData.Endpoint.Port)
            .WithClientId(appUserId)
            .WithCredentials(optInData.UserName, optInData.Password)
            .WithCleanSession(true)
            .WithProtocolVersion(MqttProtocolVersion.V311)
            .WithTlsOptions(builder =>
            {
                builder
                    .WithCertificateValidationHandler(args => shouldSkipValidation
                        ? args.SslPolicyErrors == SslPolicyErrors.None
                        : ValidateCertificates(args, optInData.Endpoint.Host))
                    .UseTls(true)
                    .WithSslProtocols((System.Security.Authentication.SslProtocols)Consts.DefaultSecurityProtocol);
            })
            .Build();
    }

    public bool CredentialsUserNameIsValid(Messages.OptIn optInData)
    {
        // Compares the stored user name with the new one. With no options built the left side is
        // null, so the result is false unless the opt-in user name is also null.
        return MqttClientOptions?.Credentials?.GetUserName(MqttClientOptions) == optInData.UserName;
    }

    public void ClearOptions()
    {
        MqttClientOptions = null;
    }

    private bool ValidateCertificates(MqttClientCertificateValidationEventArgs e, string endpointHost)
    {
        // Along with the chain and the policy errors, the validator gets the endpoint host and the
        // current domain from domain rotation as the base URI.
        var request = new ValidationRequest
        {
            Chain = e.Chain,
            SslPolicyErrors = e.SslPolicyErrors,
            Domain = endpointHost,
            BaseUri = _domainRotationFacade.GetCurrentDomain()
        };

        // The request is passed by reference, so the validator can change it.
        return _certificateValidator.AreSslCertificatesValid(ref request);
    }
}
