/*
 * Decides, for each validation request, which stored certificates count as trust anchors. A
 * certificate must be marked trusted, and an embedded one is accepted only when the request allows
 * falling back to embedded authorities. The same rule drives both the root check and the
 * extra-store list handed to the chain engine, so the two always agree.
 */
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Core.Enums;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;
using BrareVan.LorbeRel.Security.Certificates.Core.Repositories;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Validation;

/// <summary>
/// Evaluates trust anchor certificates against the set of certificates trusted for the
/// current request.
/// </summary>
internal class CertificateTrustRules
{
    private readonly IReadOnlyDictionary<string, CertInfoGeneral> _certificates;
    private readonly bool _canFallBackToEmbeddedCertificates;

    public CertificateTrustRules(
        IReadOnlyDictionary<string, CertInfoGeneral> certificates,
        bool canFallBackToEmbeddedCertificates)
    {
        _certificates = certificates;
        _canFallBackToEmbeddedCertificates = canFallBackToEmbeddedCertificates;
    }

    /// <summary>
    /// Builds the trust rules for a specific validation request from the repository content
    /// and the fallback preference expressed by the request.
    /// </summary>
    public static CertificateTrustRules ForRequest(ICertificatesRepository repository, in ValidationRequest request)
    {
        return new CertificateTrustRules(repository.Certificates, request.FallbackToEmbeddedCertificateAuthorities);
    }

    /// <summary>
    /// Checks whether the given root certificate is trusted for the current request.
    /// </summary>
    public ValidationResult CheckRootCertificate(string thumbprint)
    {
        CertInfoGeneral? entry = _certificates.GetValueOrDefault(thumbprint);

        // The property pattern also matches null, so an unknown thumbprint and a known but
        // untrusted one both give RootCertificateUntrusted.
        if (entry is not { IsTrusted: true })
        {
            return ValidationResult.RootCertificateUntrusted;
        }

        // Example: a trusted embedded root with fallback disabled yields EmbeddedRootNotAllowed;
        // with fallback enabled the same root yields Success.
        if (entry.IsEmbedded && !_canFallBackToEmbeddedCertificates)
        {
            return ValidationResult.EmbeddedRootNotAllowed;
        }

        return ValidationResult.Success;
    }

    /// <summary>
    /// Returns the certificates that are allowed to be used as chain extra stores for the
    /// current request.
    /// </summary>
    public X509Certificate2[] GetAllowedCertificates()
    {
        return _certificates.Values
            .Where(IsAllowed)
            .Select(certInfo => certInfo.Certificate)
            .ToArray();
    }

    private bool IsAllowed(CertInfoGeneral certInfo)
    {
        // Untrusted entries are always excluded, trusted non-embedded entries are always included,
        // and trusted embedded entries are included only with fallback.
        return certInfo.IsTrusted && (_canFallBackToEmbeddedCertificates || !certInfo.IsEmbedded);
    }
}
