using System.Security.Cryptography;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>
/// Implements RFC 8291 Web Push content decryption (<c>aes128gcm</c>) using the .NET 8 BCL
/// crypto primitives (<see cref="ECDiffieHellman"/>, HKDF, AES-GCM).
/// </summary>
internal class WebPushDecryptor : IWebPushDecryptor
{
    /// <inheritdoc />
    public byte[] Decrypt(byte[] ciphertext, byte[] receiverPrivateKeyPkcs8, byte[] authSecret)
    {
        using var receiverEcdh = ECDiffieHellman.Create();
        // The PKCS#8 import sets the curve from the key; a non-P-256 key would not match the fixed
        // 32-byte coordinate size used when exporting.
        receiverEcdh.ImportPkcs8PrivateKey(receiverPrivateKeyPkcs8, out _);
        return WebPushDecryption.Decrypt(ciphertext, receiverEcdh, authSecret);
    }
}
