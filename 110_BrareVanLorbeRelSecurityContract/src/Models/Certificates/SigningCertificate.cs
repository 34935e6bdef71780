/*
 * Immutable record naming a signing certificate by thumbprint, name and issuer OID.
 */
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Certificates;

public record SigningCertificate(string CertificateThumbprint, string CertificateName, string IssuerOid);
