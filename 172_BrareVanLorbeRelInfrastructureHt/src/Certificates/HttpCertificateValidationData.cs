/*
 * Bundles a server certificate, its chain and its SSL policy errors with the request's host name
 * and the base domain derived from it, for certificate validators to inspect.
 */
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.HttpRequest.Extensions;

namespace BrareVan.LorbeRel.Infrastructure.Http.Certificates;

public sealed record HttpCertificateValidationData
{
    public HttpCertificateValidationData(X509Certificate certificate, X509Chain chain, SslPolicyErrors error,
        HttpRequestMessage requestMessage)
    {
        Certificate = certificate;
        Chain = chain;
        SslPolicyErrors = error;
        // Throws when the request message has no Host header set, so the host must be assigned
        // before this data is built.
        HostName = requestMessage.Headers.Host ?? throw new InvalidOperationException("Host header cannot be empty");
        Domain = HostName.ParseBaseDomain();
    }

    public X509Certificate Certificate { get; }
    public X509Chain Chain { get; }
    public SslPolicyErrors SslPolicyErrors { get; }
    public string HostName { get; }
    public string Domain { get; }
}
