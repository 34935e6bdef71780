/*
 * Adapts the peer key repository to the native binding's KeyStore interface. It answers public-key
 * lookups by peer IP and returns the machine's private key, passing the repository's values
 * through unchanged.
 */
using DraviRel.MelranexDrop.Client.Common;
using uniffi.dalrofen;

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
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
            return _peerKeyRepository.MachinePrivateKey;
        }
    }
}
