using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.Tests.Signing;

/// <summary>
/// Signs executables of this system as the WinTrust stand-in reads them (a detached PKCS#7 signature appended
/// after the file), with a test signer under a root that only this test process trusts: the machine store of a
/// private HOME, set before the process's first chain is built.
/// </summary>
internal static class TestSigning
{
    private static readonly X509Certificate2 Signer = CreateTrustedSigner();

    public static void Sign(string file)
    {
        var cms = new SignedCms(new ContentInfo(File.ReadAllBytes(file)), true);
        cms.ComputeSignature(new CmsSigner(Signer));
        var signature = cms.Encode();
        var trailer = new byte[12];
        trailer[2] = 2; // PKCS#7
        BinaryPrimitives.WriteInt32BigEndian(trailer.AsSpan(8), signature.Length);
        using var stream = File.Open(file, FileMode.Append);
        stream.Write(signature);
        stream.Write(trailer);
        stream.Write("~Module signature appended~\n"u8);
    }

    private static X509Certificate2 CreateTrustedSigner()
    {
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("home").FullName);
        var now = DateTimeOffset.Now;
        using var rootKey = RSA.Create(2048);
        var rootRequest = new CertificateRequest("CN=Test Root", rootKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        rootRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        using var root = rootRequest.CreateSelfSigned(now.AddDays(-1), now.AddDays(1));
        using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            store.Add(X509CertificateLoader.LoadCertificate(root.RawData));
        }

        var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=Test Signer", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var signer = request.Create(root, now.AddDays(-1), now.AddDays(1), [1]);
        return signer.CopyWithPrivateKey(key);
    }
}
