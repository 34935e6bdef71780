namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>
/// Decrypts Web Push encrypted payloads (RFC 8291 <c>aes128gcm</c> content
/// coding for WNS-Autopush) using the private key produced at subscribe time
/// and the auth secret returned by the Autopush <c>hello</c> handshake.
/// </summary>
internal interface IWebPushDecryptor
{
    /// <summary>
    /// Decrypts an <c>aes128gcm</c>-encoded Web Push body.
    /// </summary>
    /// <param name="ciphertext">The full Web Push body, including the
    /// <c>aes128gcm</c> header (salt + record size + ephemeral public key).</param>
    /// <param name="receiverPrivateKeyPkcs8">The receiver's private key,
    /// PKCS#8-encoded — the format returned by
    /// <c>EmbeddedKeystore.GenerateKeyPair</c>.</param>
    /// <param name="authSecret">The 16-byte auth secret used for the RFC 8291
    /// <c>key_info</c> derivation.</param>
    byte[] Decrypt(byte[] ciphertext, byte[] receiverPrivateKeyPkcs8, byte[] authSecret);
}
