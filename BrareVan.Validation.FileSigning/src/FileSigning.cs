using System.IO;
using BrareVan.AppHost.Common.FileSigning;
using BrareVan.Validation.FileSigning.Enums;
using CertificateInfo = BrareVan.Validation.Certificates.CertificateInfo;

namespace BrareVan.Validation.Certificates
{
    /// <summary>
    /// The expected signer: SHA-1 thumbprint, subject common name and an OID present in the subject.
    /// </summary>
    public record CertificateInfo(string CertificateThumbprint, string CertificateName, string IssuerOid);
}

namespace BrareVan.Validation.FileSigning.Enums
{
    public enum FileSignatureVerificationResult
    {
        Success,
        FileNotFound,
        NotValidlySigned,
    }
}

namespace BrareVan.Validation.FileSigning
{
    public interface IFileSigningValidator
    {
        /// <summary>
        /// True when the file carries a valid Authenticode signature made by the given certificate.
        /// </summary>
        bool IsValid(string fileName, CertificateInfo certificateInfo);

        FileSignatureVerificationResult VerifyFileSignature(string fileName);
    }

    /// <summary>
    /// IFileSigningValidator over the host's WinTrust checks (BrareVan.AppHost.Common). Where
    /// WinTrust is absent, no file counts as validly signed.
    /// </summary>
    public class FileSigningValidatorAdapter : IFileSigningValidator
    {
        public bool IsValid(string fileName, CertificateInfo certificateInfo) =>
            FileSigningValidator.IsValidSignature(fileName,
                new AppHost.Common.FileSigning.CertificateInfo(certificateInfo.CertificateThumbprint, certificateInfo.CertificateName, certificateInfo.IssuerOid));

        public FileSignatureVerificationResult VerifyFileSignature(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return FileSignatureVerificationResult.FileNotFound;
            }

            return FileSigningValidator.IsValidSignature(fileName)
                ? FileSignatureVerificationResult.Success
                : FileSignatureVerificationResult.NotValidlySigned;
        }
    }
}
