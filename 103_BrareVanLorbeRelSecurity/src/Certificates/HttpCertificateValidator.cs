/*
 * Maps HTTP-layer validation data onto a validation request and delegates to the injected
 * validator. The host name becomes Domain and the data's Domain becomes BaseUri, while policy
 * errors and chain are copied unchanged.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Security.Contracts.Certificates;

namespace BrareVan.LorbeRel.Security.Certificates;

public class HttpCertificateValidator(ICertificateValidator certificateValidator) : IHttpCertificateValidator
{
    public bool IsValid(HttpCertificateValidationData data)
    {
        var request = new ValidationRequest
        {
            Domain = data.HostName,
            BaseUri = data.Domain,
            SslPolicyErrors = data.SslPolicyErrors,
            Chain = data.Chain
        };
        return certificateValidator.AreSslCertificatesValid(in request);
    }
}
