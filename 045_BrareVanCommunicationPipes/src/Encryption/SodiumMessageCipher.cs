/*
 * Authenticated symmetric encryption of pipe messages with XChaCha20-Poly1305. Encrypt writes a
 * 4-byte version marker, a fresh random 24-byte nonce and the ciphertext; Decrypt reads the same
 * layout back and refuses any other version.
 */
using BrareVan.Communication.Pipes.Common;
using BrareVan.SecureData;
using Sodium;
using System;
using System.Buffers.Binary;

namespace BrareVan.Communication.Pipes.Encryption
{
    public sealed class SodiumMessageCipher : IMessageCipher
    {
        internal const int LengthKey = 32;
        internal const int LengthNonce = 24;

        // Version is used in case we want to change settings of the encryption protocol later.
        private static readonly byte[] _version = new byte[] { 0, 0, 0, 1 };

        public byte[] Decrypt(Span<byte> message, SecureByteArray secureSharedKey)
        {
            return Decrypt(message, secureSharedKey.Buffer);
        }

        public byte[] Encrypt(Span<byte> message, SecureByteArray secureSharedKey)
        {
            return Encrypt(message, secureSharedKey.Buffer);
        }

        public static byte[] Encrypt(Span<byte> message, byte[] key)
        {
            byte[] nonce = SecretAeadXChaCha20Poly1305.GenerateNonce();
            byte[] cipher = SecretAeadXChaCha20Poly1305.Encrypt(
                message.ToArray(),
                nonce,
                key);

            // The ciphertext includes the 16-byte Poly1305 tag, so a 10-byte message becomes 4 +
            // 24 + 26 = 54 bytes.
            return ArrayExtensions.ConcatChunks(_version, nonce, cipher);
        }

        public static byte[] Decrypt(Span<byte> message, byte[] key)
        {
            Span<byte> version = message.Slice(0, _version.Length);
            if (!version.SequenceEqual(_version))
            {
                // The version bytes are read as a big-endian integer for the error message, so the
                // bytes 0, 0, 0, 2 report version 2.
                throw new NotSupportedException($"Version '{BinaryPrimitives.ReadInt32BigEndian(version)}' is not supported by current implementation of '{nameof(SodiumMessageCipher)}'.");
            }

            byte[] nonce = message.Slice(_version.Length, LengthNonce).ToArray();

            // Everything after the first 28 bytes is the ciphertext with its tag; libsodium
            // rejects it when the key differs or any byte was changed.
            return SecretAeadXChaCha20Poly1305.Decrypt(
                message.Slice(_version.Length + LengthNonce).ToArray(),
                nonce,
                key);
        }
    }
}
