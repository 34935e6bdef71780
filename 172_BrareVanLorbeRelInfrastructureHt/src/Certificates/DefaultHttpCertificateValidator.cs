/*
 * Accepts a server certificate only when the TLS handshake reported no SSL policy errors.
 */
using System.Net.Security;

namespace BrareVan.LorbeRel.Infrastructure.Http.Certificates;

internal class DefaultHttpCertificateValidator : IHttpCertificateValidator
{
    public bool IsValid(HttpCertificateValidationData data)
    {
        return data.SslPolicyErrors == SslPolicyErrors.None;
    }
}
