using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Infrastructure.Pdp.Extensions;

internal static class PublicKeyPinExtensions
{
    /// <summary>
    /// SHA-256 of the certificate's DER SubjectPublicKeyInfo, the form the PDP fingerprints take.
    /// </summary>
    public static byte[] GetPublicKeyPin(this X509Certificate certificate)
    {
        using var certificate2 = new X509Certificate2(certificate);
        return SHA256.HashData(certificate2.PublicKey.ExportSubjectPublicKeyInfo());
    }
}
