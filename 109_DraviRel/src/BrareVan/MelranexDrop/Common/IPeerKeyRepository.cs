/*
 * Declares the key store: the machine's private key held as a SecureValue, plus per-peer public
 * key data set in bulk or one at a time and read back by peer IP.
 */
using BrareVan.SecureData;

namespace BrareVan.MelranexDrop.Common
{
    ///<summary>
    /// Private/source key provider inteface
    ///</summary>
    public interface IPeerKeyRepository
    {
        SecureValue MachinePrivateKey { set; get; }

        void UpdatePeers((string Peer, string PublicKeyData)[] peerPublicKeyData);
        void UpdatePeer(string peer, string publicKeyData);
        /// <summary>
        /// The return is nullable, so a lookup can yield no key.
        /// </summary>
        byte[]? GetKey(string peerIp);
    }
}
