/*
 * Stores the machine private key and per-peer public keys, looked up by peer IP.
 */
#nullable enable

namespace DraviRel.MelranexDrop.Client.Common;

public interface IPeerKeyRepository
{
    byte[]? MachinePrivateKey { get; set; }
    void UpdatePeers((string Peer, string PublicKeyData)[] peerPublicKeyData);
    void UpdatePeer(string peer, string publicKeyData);
    byte[] GetKey(string peerIp);
}
