/*
 * Decrypts an aes128gcm Web Push message. It splits the payload header into salt, sender public
 * key and ciphertext, then takes an ECDH secret with the receiver's key and runs it through three
 * HKDF steps to get a content key and nonce. Last, it opens the AES-GCM record and strips the
 * padding. Intermediate secrets pass between steps as SecureByteArray instances disposed by using
 * declarations, and the nonce and plaintext buffers are zeroed in finally blocks.
 * ExportRawP256Public is also part of the derivation, since the receiver's own public key goes
 * into the HKDF info.
 */
using System.Security.Cryptography;
using BrareVan.SecureData;
using static System.Buffer;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>
/// Implements RFC 8291 (aes128gcm content-encoding) on top of the BCL crypto primitives.
/// </summary>
/// <example>
/// <code>
/// using var receiverEcdh = ECDiffieHellman.Create();
/// receiverEcdh.ImportPkcs8PrivateKey(receiverPrivatePkcs8, out _);
/// byte[] plaintext = WebPushDecryption.Decrypt(ciphertext, receiverEcdh, authSecret);
/// </code>
/// </example>
internal static class WebPushDecryption
{
    private const int KeyIdPosition = 21;
    private const int SaltSizeInBytes = 16;
    private const int NonceSizeInBytes = 12;
    private const int KeySizeInBytes = 16;
    private const int TagSizeInBytes = 16;
    private const int EllipticCurveCoordinateSizeInBytes = 32;

    /// <summary>
    /// Decrypts an aes128gcm-encoded WebPush payload.
    /// </summary>
    /// <param name="payload">The full aes128gcm-encoded blob.</param>
    /// <param name="receiverPrivate">An <see cref="ECDiffieHellman"/> whose private key has been imported from PKCS#8 DER.</param>
    /// <param name="authSecret">The 16-byte auth secret distributed by the Braze backend.</param>
    /// <returns>The decrypted plaintext.</returns>
    /// <exception cref="CryptographicException">Any mismatch in lengths, key id shape, padding delimiter, or ECDH-derived tag.</exception>
    public static byte[] Decrypt(byte[] payload, ECDiffieHellman receiverPrivate, byte[] authSecret)
    {
        // The header is checked before any key work, so a malformed payload throws
        // CryptographicException without the private key being used.
        ExtractPayloadComponents(payload, out var salt, out var senderPub, out var ciphertext);

        // Declared outside the try so the finally block can reach it; it stays null if DeriveKey
        // throws before writing its out parameter.
        byte[]? nonce = null;
        try
        {
            using var cek = DeriveKey(receiverPrivate, senderPub, authSecret, salt, out nonce);
            return Decrypt(ciphertext, cek, nonce);
        }
#pragma warning disable DFA0000 // Best-effort scrub of the nonce on every path; exceptions propagate from the outer frame.
        finally
        {
            SecureByteArray.Zero(nonce);
        }
#pragma warning restore DFA0000
    }

    /// <summary>
    /// Emits the 65-byte uncompressed SEC1 form (<c>04 || X || Y</c>) of a P-256 public key.
    /// </summary>
    /// <param name="ecdh">The local party whose public point gets exported.</param>
    /// <returns>A freshly-allocated 65-byte array.</returns>
    /// <exception cref="CryptographicException">The public coordinates are missing or not 32 bytes long.</exception>
    public static byte[] ExportRawP256Public(ECDiffieHellman ecdh)
    {
        var p = ecdh.ExportParameters(includePrivateParameters: false);
        // Through the null-conditional, a missing coordinate compares as null against 32, so
        // absent and wrong-length coordinates both throw.
        if (p.Q.X?.Length != EllipticCurveCoordinateSizeInBytes || p.Q.Y?.Length != EllipticCurveCoordinateSizeInBytes)
        {
            throw new CryptographicException("Receiver public key coordinates were null.");
        }

        // 1 + 32 * 2 = 65 bytes: the 0x04 prefix at index 0, X at 1–32, Y at 33–64.
        var uncompressed = new byte[1 + EllipticCurveCoordinateSizeInBytes * 2];
        uncompressed[0] = 0x04;
        BlockCopy(p.Q.X, 0, uncompressed, 1, EllipticCurveCoordinateSizeInBytes);
        BlockCopy(p.Q.Y, 0, uncompressed, 1 + EllipticCurveCoordinateSizeInBytes, EllipticCurveCoordinateSizeInBytes);
        return uncompressed;
    }

    private static void ExtractPayloadComponents(byte[] payload, out byte[] salt, out byte[] senderPub, out byte[] ciphertext)
    {
        // At least 21 bytes covers the 16-byte salt, bytes 16–19 (which are never read) and the
        // key id length byte at index 20.
        if (payload.Length < KeyIdPosition)
        {
            throw new CryptographicException(
                $"Payload too short for an aes128gcm header (got {payload.Length} bytes)");
        }

        salt = new byte[SaltSizeInBytes];
        BlockCopy(payload, 0, salt, 0, SaltSizeInBytes);

        var keyIdLen = payload[20];
        var cEnd = KeyIdPosition + keyIdLen;
        if (payload.Length < cEnd)
        {
            throw new CryptographicException("Payload truncated inside key_id");
        }

        // Only a 65-byte key id starting with 0x04 is accepted, and ImportRawP256Public depends on
        // this fixed layout to read X at offset 1 and Y at offset 33.
        if (keyIdLen != 65 || payload[KeyIdPosition] != 0x04)
        {
            throw new CryptographicException(
                $"Unexpected key_id (len={keyIdLen}, first byte=0x{payload[KeyIdPosition]:x2}) — expected 65-byte uncompressed P-256");
        }

        senderPub = new byte[keyIdLen];
        BlockCopy(payload, KeyIdPosition, senderPub, 0, keyIdLen);

        // Everything after the key id is ciphertext. For example, a 200-byte payload gives cEnd =
        // 86 and 114 ciphertext bytes, the last 16 of which are the GCM tag.
        var cipherLen = payload.Length - cEnd;
        ciphertext = new byte[cipherLen];
        BlockCopy(payload, cEnd, ciphertext, 0, cipherLen);
    }

    private static SecureByteArray DeriveKey(
        ECDiffieHellman receiverPrivate,
        byte[] senderPub,
        byte[] authSecret,
        byte[] salt,
        out byte[] nonce)
    {
        using var prk = GetPseudoRandomKey(receiverPrivate, senderPub, authSecret, salt);

        // Each info value is an ASCII label followed by one zero byte. The nonce (12 bytes) and
        // the key (16 bytes) expand from the same PRK and differ only in this info.
        byte[] nonceInfo = [.."Content-Encoding: nonce"u8.ToArray(), 0x00];
        nonce = HKDF.Expand(HashAlgorithmName.SHA256, prk.Buffer, NonceSizeInBytes, nonceInfo);
        byte[] keyInfo = [.."Content-Encoding: aes128gcm"u8.ToArray(), 0x00];
        return SecureByteArray.SecureCopy(HKDF.Expand(HashAlgorithmName.SHA256, prk.Buffer, KeySizeInBytes, keyInfo));
    }

    private static SecureByteArray GetPseudoRandomKey(
        ECDiffieHellman receiverPrivate,
        byte[] senderPub,
        byte[] authSecret,
        byte[] salt)
    {
        using var ikm = GetInputKeyMaterial(receiverPrivate, senderPub, authSecret);
        // The salt here is the one read from the payload header.
        return SecureByteArray.SecureCopy(HKDF.Extract(HashAlgorithmName.SHA256, ikm.Buffer, salt));
    }

    private static SecureByteArray GetInputKeyMaterial(ECDiffieHellman receiverPrivate, byte[] senderPub, byte[] authSecret)
    {
        using var receiverSecret = GetReceiverSecret(receiverPrivate, senderPub);
        var receiverPub = ExportRawP256Public(receiverPrivate);

        // Info is "WebPush: info" || 0x00 || receiver key (65) || sender key (65), which makes 144
        // bytes. Swapping the two keys would derive a different key, and the tag check would then
        // fail.
        var context = new List<byte>();
        foreach (var b in "WebPush: info"u8)
        {
            context.Add(b);
        }

        context.Add(0x00);
        context.AddRange(receiverPub);
        context.AddRange(senderPub);
        var info = context.ToArray();

        // HKDF.DeriveKey extracts with authSecret as the salt, then expands to 32 bytes of input
        // key material.
        return SecureByteArray.SecureCopy(HKDF.DeriveKey(HashAlgorithmName.SHA256, receiverSecret.Buffer, EllipticCurveCoordinateSizeInBytes, authSecret, info));
    }

    private static SecureByteArray GetReceiverSecret(ECDiffieHellman receiverPrivate, byte[] senderPub)
    {
        using var peer = ImportRawP256Public(senderPub);
        // The raw agreement is used without hashing; the HKDF steps above do all key derivation.
        return SecureByteArray.SecureCopy(receiverPrivate.DeriveRawSecretAgreement(peer.PublicKey));
    }

    private static byte[] Decrypt(byte[] ciphertext, SecureByteArray cek, byte[] nonce)
    {
        // Exactly 16 bytes gives an empty body, which decrypts to an empty plaintext and then
        // fails the padding check with pad = -1.
        if (ciphertext.Length < TagSizeInBytes)
        {
            throw new CryptographicException("Ciphertext is too short to contain an AES-GCM tag");
        }

        var innerLen = ciphertext.Length - TagSizeInBytes;
        var inner = new byte[innerLen];
        BlockCopy(ciphertext, 0, inner, 0, innerLen);
        var tag = new byte[TagSizeInBytes];
        BlockCopy(ciphertext, innerLen, tag, 0, TagSizeInBytes);

        var plain = new byte[inner.Length];
        try
        {
            // AesGcm.Decrypt throws a CryptographicException when the key, nonce or tag do not
            // match, so the padding scan below only runs on authenticated plaintext.
            using (var aesGcm = new AesGcm(cek.Buffer, TagSizeInBytes))
            {
                aesGcm.Decrypt(nonce, inner, tag, plain);
            }

            cek.Dispose();

            // RFC 8291 padding — strip trailing pad bytes up to and including the delimiter.
            var pad = plain.Length - 1;
            // Walks back over trailing zero bytes. For 'h','i',0x02,0x00,0x00 it stops at index 2,
            // finds delimiter 0x02 and returns the two bytes "hi".
            while (pad >= 0 && plain[pad] == 0x00)
            {
                pad--;
            }

            if (pad < 0)
            {
                throw new CryptographicException("Decrypted plaintext is all zeros — missing padding delimiter");
            }

            var delim = plain[pad];
            // A delimiter of 0x01 or 0x02 is accepted; any other nonzero value throws.
            if (delim is not 0x01 and not 0x02)
            {
                throw new CryptographicException($"Unexpected RFC 8291 padding delimiter 0x{plain[pad]:x2} — expected 0x01 or 0x02");
            }

            var result = new byte[pad];
            BlockCopy(plain, 0, result, 0, pad);
            return result;
        }
#pragma warning disable DFA0000 // Plaintext buffer is zeroed on every path; the outer frame surfaces the actual exception.
        finally
        {
            // Runs on success too, because the returned result is a separate copy.
            SecureByteArray.Zero(plain);
        }
#pragma warning restore DFA0000
    }

    private static ECDiffieHellman ImportRawP256Public(byte[] uncompressedCurveBytes)
    {
        // No length or prefix check here; this relies on ExtractPayloadComponents having already
        // checked the 65-byte, 0x04-prefixed form.
        var x = new byte[EllipticCurveCoordinateSizeInBytes];
        var y = new byte[EllipticCurveCoordinateSizeInBytes];
        BlockCopy(uncompressedCurveBytes, 1, x, 0, EllipticCurveCoordinateSizeInBytes);
        BlockCopy(uncompressedCurveBytes, 33, y, 0, EllipticCurveCoordinateSizeInBytes);
        // The caller owns the returned instance; GetReceiverSecret disposes it through its using
        // declaration.
        var ecdh = ECDiffieHellman.Create();
        var p = new ECParameters
        {
            Curve = ECCurve.NamedCurves.nistP256,
            Q = new ECPoint { X = x, Y = y },
        };
        ecdh.ImportParameters(p);
        return ecdh;
    }
}
