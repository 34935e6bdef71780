/*
 * Carries the chain, the SSL policy errors, the domain and the base URI for one certificate check
 * as an immutable value. Instances come from the constructor or an object initializer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Security.Certificates.Contracts;

public readonly record struct ValidationRequest
{
    /// <summary>
    /// SetsRequiredMembers lets callers use this constructor without also listing the four required
    /// properties in an initializer.
    /// </summary>
    [SetsRequiredMembers]
    public ValidationRequest(X509Chain chain, SslPolicyErrors sslPolicyErrors, string domain, string baseUri)
    {
        Chain = chain;
        SslPolicyErrors = sslPolicyErrors;
        Domain = domain;
        BaseUri = baseUri;
    }

    public required X509Chain Chain { get; init; }

    public required SslPolicyErrors SslPolicyErrors { get; init; }

    public required string Domain { get; init; }

    public required string BaseUri { get; init; }

    /// <summary>
    /// The constructor does not set this flag, so it stays false unless an initializer sets it.
    /// </summary>
    [Obsolete("Refactor completely")]
    public bool FallbackToEmbeddedCertificateAuthorities { get; init; }
}
