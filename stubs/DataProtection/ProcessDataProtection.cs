// Stand-in for Windows DPAPI (System.Security.Cryptography.ProtectedData), which throws off Windows.
// Compiled into BrareVan.SecureData; used when !OperatingSystem.IsWindows(). SecureValue only keeps
// secrets in memory, so a per-process AES-GCM key (entropy bound as associated data) stands for the
// user-scoped DPAPI key.
using System.Security.Cryptography;

namespace BrareVan.SecureData.Internal;

internal static class ProcessDataProtection
{
    private const int NonceSize = 12;
    private const int TagSize = 16;
    private static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

    internal static byte[] Protect(byte[] userData, byte[] entropy)
    {
        var result = new byte[NonceSize + TagSize + userData.Length];
        var nonce = result.AsSpan(0, NonceSize);
        RandomNumberGenerator.Fill(nonce);
        using var aes = new AesGcm(Key, TagSize);
        aes.Encrypt(nonce, userData, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize), entropy);
        return result;
    }

    internal static byte[] Unprotect(byte[] protectedData, byte[] entropy)
    {
        var result = new byte[protectedData.Length - NonceSize - TagSize];
        using var aes = new AesGcm(Key, TagSize);
        aes.Decrypt(protectedData.AsSpan(0, NonceSize), protectedData.AsSpan(NonceSize + TagSize), protectedData.AsSpan(NonceSize, TagSize), result, entropy);
        return result;
    }
}
