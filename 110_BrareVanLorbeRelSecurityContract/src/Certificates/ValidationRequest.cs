using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Security.Contracts.Certificates;

/// <summary>
/// A readonly struct passed by in reference to the validator. Chain, SslPolicyErrors, Domain and
/// BaseUri are required and must be set at creation.
/// </summary>
public readonly record struct ValidationRequest
{
    /// <summary>
    /// Chain of certificates that is received from HTTPS server or <see cref="ICertificatesRepository"/>
    /// and loaded into certificate store by <see cref="ICertificateValidator"/>.
    /// </summary>
    public required X509Chain Chain { get; init; }

    /// <summary>
    /// Errors received from HTTPS server after receiving certificate.
    /// </summary>
    public required SslPolicyErrors SslPolicyErrors { get; init; }

    /// <summary>
    /// Domain of certificate that is validated by <see cref="ICertificateValidator"/>.
    /// </summary>
    public required string Domain { get; init; }

    /// <summary>
    /// Server that is received and associated with chain of certificates that need to be validated.
    /// </summary>
    public required string BaseUri { get; init; }
    
    /// <summary>
    /// Allows validation to succeed if certificate cannot be found in any of TrustedRootCertificateAuthorities.
    /// </summary>
    [Obsolete("Refactor completely")]
    public bool FallbackToEmbeddedCertificateAuthorities
    {
        // Defaults to false, so embedded authorities are not used unless a caller opts in.
        get;
        init;
    }
}
