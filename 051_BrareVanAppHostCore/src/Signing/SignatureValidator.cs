using BrareVan.AppHost.Common.FileSigning;
using BrareVan.AppHost.Core.Abstract.Signing;

namespace BrareVan.AppHost.Core.Signing;

/// <summary>
/// Authenticode check of a file; without Windows' WinTrust every file is refused.
/// </summary>
internal class SignatureValidator : ISignatureValidator
{
    public bool IsValidSignature(string fileName) => FileSigningValidator.IsValidSignature(fileName);

    public bool IsValidSignature(string fileName, CertificateInfo[] certificateInfos)
        => FileSigningValidator.IsValidSignature(fileName, certificateInfos);
}
