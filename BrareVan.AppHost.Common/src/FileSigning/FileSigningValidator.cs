using System.Security.Cryptography.X509Certificates;
using BrareVan.AppHost.Common.FileSigning.WinTrust;

namespace BrareVan.AppHost.Common.FileSigning;

/// <summary>
/// Authenticode checks through WinTrust; where WinTrust is absent (not Windows), through its stand-in.
/// </summary>
public static class FileSigningValidator
{
    public static bool IsValidSignature(string fileName)
        => OperatingSystem.IsWindows()
            ? WinTrustApi.VerifyEmbeddedSignature(fileName)
            : WinTrustStandIn.VerifyEmbeddedSignature(fileName);

    public static bool IsValidSignature(string fileName, CertificateInfo certificateInfo)
        => IsValidSignature(fileName, [certificateInfo]);

    public static bool IsValidSignature(string fileName, CertificateInfo[] certificateInfos)
    {
        if (!IsValidSignature(fileName))
        {
            return false;
        }

        using var certificate = OperatingSystem.IsWindows()
            ? new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName))
            : WinTrustStandIn.GetVerifiedSigner(fileName);
        return certificate != null && certificateInfos.Any(info => IsSigner(certificate, info));
    }

    private static bool IsSigner(X509Certificate2 certificate, CertificateInfo info)
        => string.Equals(certificate.Thumbprint, info.SHA1Thumbprint, StringComparison.OrdinalIgnoreCase)
           && string.Equals(certificate.GetNameInfo(X509NameType.SimpleName, false), info.SubjectCommonName, StringComparison.OrdinalIgnoreCase)
           && certificate.SubjectName.EnumerateRelativeDistinguishedNames()
               .Any(name => name.GetSingleElementType().Value == info.SubjectOid);
}
