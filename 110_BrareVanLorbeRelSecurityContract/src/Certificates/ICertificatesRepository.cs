/*
 * Declares a certificate store that callers read as a string-keyed, read-only map and can add to,
 * either with a trust flag or by marking a certificate trusted.
 */
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Security.Contracts.Certificates;

public interface ICertificatesRepository
{
    IReadOnlyDictionary<string, CertInfoGeneral> Certificates { get; }

    void AddCertificate(X509Certificate2 cert, bool isTrusted);

    // Trusts the certificate
    void TrustCertificate(X509Certificate2 cert);
}
