/*
 * Supplies keys to the uniffi KeyStore callback interface from an IPeerKeyRepository. OnPubkey
 * returns the repository's key for a peer IP, and Privkey copies the machine private key out of
 * its secure array into a plain byte array.
 */
using System;
using BrareVan.MelranexDrop.Common;
using BrareVan.SecureData;
using uniffi.dalrofen;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    public class KeyStoreApp : KeyStore
    {
        private readonly IPeerKeyRepository _peerKeyRepository;

        public KeyStoreApp(IPeerKeyRepository peerKeyRepository)
        {
            _peerKeyRepository = peerKeyRepository;
        }

        public byte[] OnPubkey(string ip)
        {
            return _peerKeyRepository.GetKey(ip);
        }

        public byte[] Privkey()
        {
            using var key = _peerKeyRepository.MachinePrivateKey
                .GetSecureByteArray(true);

            // The copy is made inside the using scope because the secure array is disposed on
            // return, while the caller keeps this buffer.
            var buffer = new byte[key.Buffer.Length];
            Array.Copy(key.Buffer, buffer, key.Buffer.Length);

            return buffer;
        }
    }
}
