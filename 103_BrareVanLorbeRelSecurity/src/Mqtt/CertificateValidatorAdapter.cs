/*
 * Adapts the general certificate validator to MQTT connections. It packs the TLS chain, the policy
 * errors and the host into a validation request, and it takes the base URI from the domain
 * rotation facade's current domain. It returns the validator's verdict unchanged and, when the
 * check fails, first notifies that host.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Certificate;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.Security.Mqtt;

public class CertificateValidatorAdapter : IMqttCertificateValidator
{
    private readonly ICertificateValidator _certificateValidator;
    private readonly IDomainRotationFacade _domainRotationFacade;
    private readonly IInvalidCertificateNotifier _invalidCertificateNotifier;

    public CertificateValidatorAdapter(
        ICertificateValidator certificateValidator,
        IDomainRotationFacade domainRotationFacade,
        IInvalidCertificateNotifier invalidCertificateNotifier)
    {
        _certificateValidator = certificateValidator;
        _domainRotationFacade = domainRotationFacade;
        _invalidCertificateNotifier = invalidCertificateNotifier;
    }

    public bool IsValid(System.Security.Cryptography.X509Certificates.X509Chain? chain,
        System.Net.Security.SslPolicyErrors sslPolicyErrors, string host)
    {
        var request = new ValidationRequest
        {
            Chain = chain,
            SslPolicyErrors = sslPolicyErrors,
            Domain = host,
            BaseUri = _domainRotationFacade.GetCurrentDomain(string.Empty)
        };

        // The request is passed by ref, so the validator may change it, but nothing reads it again
        // here.
        var result = _certificateValidator.AreSslCertificatesValid(ref request);

        // The notifier runs only on failure, and the same boolean is returned either way.
        if (!result)
        {
            _invalidCertificateNotifier.Notify(host);
        }

        return result;
    }
}
