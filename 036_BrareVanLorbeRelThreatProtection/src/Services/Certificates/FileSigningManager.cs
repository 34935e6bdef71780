using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;

/// <summary>
/// Records a file's signer (thumbprint, common name, first subject attribute) and its SHA-256, so
/// it can be checked unchanged before it is started again.
/// </summary>
internal sealed class FileSigningManager : IFileSigningManager
{
    public SigningCertificate? GetCertificate(string fileName)
    {
        try
        {
#pragma warning disable SYSLIB0057
            using var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName));
#pragma warning restore SYSLIB0057
            var oid = certificate.SubjectName.EnumerateRelativeDistinguishedNames().First().GetSingleElementType().Value!;
            return new SigningCertificate(certificate.Thumbprint, certificate.GetNameInfo(X509NameType.SimpleName, false), oid);
        }
        catch (Exception e) when (e is CryptographicException or PlatformNotSupportedException)
        {
            return null;
        }
    }

    public string GetChecksum(string fileName) => Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(fileName)));
}
