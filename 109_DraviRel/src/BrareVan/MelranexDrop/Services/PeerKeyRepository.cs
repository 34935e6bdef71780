/*
 * Holds each peer's public key as bytes decoded from Base64, keyed by the peer string, plus a
 * settable machine private key wrapped in SecureValue.
 */
using System;
using System.Collections.Generic;
using BrareVan.MelranexDrop.Common;
using BrareVan.SecureData;

namespace BrareVan.MelranexDrop.Services;

internal class PeerKeyRepository : IPeerKeyRepository
{
    private readonly Dictionary<string, byte[]> _publicKeysMap = new();
    public SecureValue MachinePrivateKey { get; set; } = SecureValue.Create(Array.Empty<byte>());

    public void UpdatePeers((string Peer, string PublicKeyData)[] peerPublicKeyDataArray)
    {
        // Clearing first makes the array a full replacement, and a peer listed twice keeps its
        // last key.
        _publicKeysMap.Clear();

        foreach (var entry in peerPublicKeyDataArray)
        {
            UpdatePeer(entry.Peer, entry.PublicKeyData);
        }
    }

    public void UpdatePeer(string peer, string publicKeyData)
    {
        _publicKeysMap[peer] = Convert.FromBase64String(publicKeyData);
    }

    /// <summary>
    /// Unknown peers yield null.
    /// </summary>
    public byte[]? GetKey(string peerIp) => _publicKeysMap.TryGetValue(peerIp, out var key) ? key : null;
}
