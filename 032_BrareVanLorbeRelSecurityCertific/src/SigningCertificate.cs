/*
 * Bundles a signing certificate's thumbprint, name and issuer OID as one value.
 */
namespace BrareVan.LorbeRel.Security.Certificates.Contracts;

public record SigningCertificate(string CertificateThumbprint, string CertificateName, string IssuerOid);
