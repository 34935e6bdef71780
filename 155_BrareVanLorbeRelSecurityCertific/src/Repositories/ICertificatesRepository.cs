using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Repositories;

/// <summary>
/// Certificate repository
/// </summary>
public interface ICertificatesRepository
{
    /// <summary>
    /// Gets the certificates.
    /// </summary>
    /// <value>
    /// The certificates.
    /// </value>
    IReadOnlyDictionary<string, CertInfoGeneral> Certificates { get; }

    /// <summary>
    /// Adds the certificate.
    /// </summary>
    /// <param name="cert">Certificate.</param>
    /// <param name="isTrusted">True if certificate is trusted, otherwise false.</param>
    void AddCertificate(X509Certificate2 cert, bool isTrusted);

    /// <summary>
    /// Trusts the certificate.
    /// </summary>
    /// <param name="cert">Certificate.</param>
    void TrustCertificate(X509Certificate2 cert);
}
