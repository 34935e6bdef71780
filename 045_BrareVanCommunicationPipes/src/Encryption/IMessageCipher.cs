/*
 * Encrypts and decrypts message bytes using a shared key held in a SecureByteArray, returning byte
 * arrays.
 */
using System;
using System.Security.Cryptography;
using BrareVan.SecureData;

namespace BrareVan.Communication.Pipes.Encryption
{
    public interface IMessageCipher
    {
        byte[] Encrypt(Span<byte> message, SecureByteArray secureSharedKey);

        byte[] Decrypt(Span<byte> message, SecureByteArray secureSharedKey);
    }
}
