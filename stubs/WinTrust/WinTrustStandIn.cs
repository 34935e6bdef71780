// Stand-in for WinTrust (WinVerifyTrust with the Authenticode policy) where it is absent (not Windows).
// It reads a file's embedded signature and checks it for real: the PKCS#7 signature, the signer's chain
// (code signing, no revocation check) against the machine's trusted roots, and the file's digest against
// the signed one. A PE file carries its Authenticode signature in the certificate table; an executable of
// this system (ELF), which has no such table, carries a detached PKCS#7 signature of the bytes before it,
// appended as Linux signs its kernel modules (signature, 12-byte trailer, "~Module signature appended~\n").
using System.Buffers.Binary;
using System.Formats.Asn1;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.AppHost.Common.FileSigning.WinTrust;

internal static class WinTrustStandIn
{
    private const string SpcIndirectDataOid = "1.3.6.1.4.1.311.2.1.4";
    private const string CodeSigningOid = "1.3.6.1.5.5.7.3.3";
    private static readonly byte[] AppendedMarker = "~Module signature appended~\n"u8.ToArray();

    public static bool VerifyEmbeddedSignature(string fileName)
    {
        using var signer = GetVerifiedSigner(fileName);
        return signer != null;
    }

    /// <summary>The signer's certificate when the signature is valid; otherwise null.</summary>
    public static X509Certificate2? GetVerifiedSigner(string fileName)
    {
        try
        {
            var file = File.ReadAllBytes(fileName);
            var cms = file.AsSpan().EndsWith(AppendedMarker) ? ReadAppended(file) : ReadPe(file);
            if (cms == null)
            {
                return null;
            }

            cms.CheckSignature(true);
            var signer = cms.SignerInfos[0].Certificate;
            return signer != null && IsTrusted(signer, cms.Certificates) ? signer : null;
        }
        catch (Exception e) when (e is CryptographicException or IOException or UnauthorizedAccessException
                                      or AsnContentException or ArgumentException or InvalidOperationException)
        {
            return null;
        }
    }

    private static bool IsTrusted(X509Certificate2 signer, X509Certificate2Collection certificates)
    {
        using var chain = new X509Chain();
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        chain.ChainPolicy.ApplicationPolicy.Add(new Oid(CodeSigningOid));
        chain.ChainPolicy.ExtraStore.AddRange(certificates);
        return chain.Build(signer);
    }

    // The signed bytes are everything before the signature; CheckSignature compares their digest.
    private static SignedCms? ReadAppended(byte[] file)
    {
        var trailer = file.Length - AppendedMarker.Length - 12;
        var length = BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(trailer + 8, 4));
        if (file[trailer + 2] != 2 || length <= 0 || length > trailer) // id type 2: PKCS#7
        {
            return null;
        }

        var cms = new SignedCms(new ContentInfo(file[..(trailer - length)]), true);
        cms.Decode(file.AsSpan(trailer - length, length));
        return cms;
    }

    // PE: the Authenticode SignedData in the certificate table holds the digest of the file without its
    // checksum, its certificate-table entry and the table itself.
    private static SignedCms? ReadPe(byte[] file)
    {
        if (file.Length < 64 || file[0] != 'M' || file[1] != 'Z')
        {
            return null;
        }

        var pe = BinaryPrimitives.ReadInt32LittleEndian(file.AsSpan(0x3C));
        var optional = pe + 24;
        if (BinaryPrimitives.ReadUInt32LittleEndian(file.AsSpan(pe)) != 0x4550)
        {
            return null;
        }

        var checksum = optional + 64;
        var directory = optional + (BinaryPrimitives.ReadUInt16LittleEndian(file.AsSpan(optional)) == 0x20B ? 144 : 128);
        var tableOffset = BinaryPrimitives.ReadInt32LittleEndian(file.AsSpan(directory));
        var tableSize = BinaryPrimitives.ReadInt32LittleEndian(file.AsSpan(directory + 4));
        if (tableOffset < directory + 8 || tableSize <= 8 || tableOffset > file.Length - tableSize
            || BinaryPrimitives.ReadUInt16LittleEndian(file.AsSpan(tableOffset + 6)) != 2) // WIN_CERT_TYPE_PKCS_SIGNED_DATA
        {
            return null;
        }

        var length = BinaryPrimitives.ReadInt32LittleEndian(file.AsSpan(tableOffset));
        var cms = new SignedCms();
        cms.Decode(file.AsSpan(tableOffset + 8, length - 8));
        if (cms.ContentInfo.ContentType.Value != SpcIndirectDataOid)
        {
            return null;
        }

        var (algorithm, signedDigest) = ReadDigest(cms.ContentInfo.Content);
        using var hash = IncrementalHash.CreateHash(algorithm);
        hash.AppendData(file, 0, checksum);
        hash.AppendData(file, checksum + 4, directory - checksum - 4);
        hash.AppendData(file, directory + 8, tableOffset - directory - 8);
        hash.AppendData(file, tableOffset + tableSize, file.Length - tableOffset - tableSize);
        return hash.GetHashAndReset().AsSpan().SequenceEqual(signedDigest) ? cms : null;
    }

    // SpcIndirectDataContent ::= SEQUENCE { data, messageDigest DigestInfo }
    private static (HashAlgorithmName, byte[]) ReadDigest(byte[] content)
    {
        var indirect = new AsnReader(content, AsnEncodingRules.BER).ReadSequence();
        indirect.ReadEncodedValue();
        var digestInfo = indirect.ReadSequence();
        var algorithm = digestInfo.ReadSequence().ReadObjectIdentifier();
        return (HashAlgorithmName.FromOid(algorithm), digestInfo.ReadOctetString());
    }
}
