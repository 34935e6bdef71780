namespace BrareVan.AppHost.Common.FileSigning;

/// <summary>
/// A trusted signer: the certificate's SHA1 thumbprint, its subject common name and an attribute
/// OID its subject must hold.
/// </summary>
public record CertificateInfo(string SHA1Thumbprint, string SubjectCommonName, string SubjectOid);
