/*
 * Exposes the static FileSigningValidator through an injectable interface. One overload checks a
 * file's signature against an expected certificate's thumbprint, name and issuer OID. The other
 * checks the signature alone.
 */
using BrareVan.AppHost.Common.FileSigning;
using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Validation;

public class FileSigningValidatorWrapper : IFileSigningValidatorWrapper
{
    public bool IsValid(string fileName, SigningCertificate certificateInfo)
    {
        return InternalIsValid(fileName, certificateInfo);
    }

    private static bool InternalIsValid(string fileName, SigningCertificate certificateInfo)
    {
        return FileSigningValidator.IsValidSignature(
           fileName,
           new CertificateInfo(
               certificateInfo.CertificateThumbprint,
               certificateInfo.CertificateName,
               certificateInfo.IssuerOid));
    }

    public bool IsValid(string fileName)
    {
        return FileSigningValidator.IsValidSignature(fileName);
    }
}
