/*
 * Holds a freshly generated public-key pair, keeping the public key as a plain array and the
 * secret key only inside a SecureValue. GetSharedKey combines the secret key with a peer's public
 * key by scalar multiplication and hashes the result with SHA-256 into a 32-byte session key. Both
 * peers reach the same key from each other's public keys.
 */
using System;
using BrareVan.SecureData;
using Sodium;

namespace BrareVan.Communication.Pipes.Encryption
{
    internal class SecureKeyPair : IDisposable
    {
        internal SecureValue SecretKey { get; }
        internal byte[] PublicKey { get; }

        internal SecureKeyPair()
        {
            using (KeyPair keyPair = PublicKeyBox.GenerateKeyPair())
            {
                PublicKey = keyPair.PublicKey;
                SecretKey = SecureValue.CreateAndDisposeSource(keyPair.PrivateKey);
            }
        }

        internal SecureValue GetSharedKey(byte[] foreignPublicKey)
        {
            using (SecureByteArray privSecureBytes = SecretKey.GetSecureByteArray(true))
            {
                byte[] sharedSecret = ScalarMult.Mult(privSecureBytes.Buffer, foreignPublicKey);
                byte[] session = CryptoHash.Sha256(sharedSecret);

                // Zero clean shared secret as it is no longer needed.
                SecureByteArray.Zero(sharedSecret);

                return SecureValue.CreateAndDisposeSource(session);
            }
        }

        public void Dispose()
        {
            SecretKey.Dispose();
        }
    }
}
