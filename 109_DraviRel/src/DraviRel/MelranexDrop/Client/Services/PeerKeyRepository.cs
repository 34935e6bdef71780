/*
 * Maps each peer string to its public key, decoded from Base64. UpdatePeers replaces the whole
 * map, UpdatePeer adds or overwrites one entry, and GetKey returns null for an unknown peer.
 */
using System;
using System.Collections.Generic;
using DraviRel.MelranexDrop.Client.Common;

namespace DraviRel.MelranexDrop.Client.Services
{
	internal class PeerKeyRepository : IPeerKeyRepository
	{
		private readonly Dictionary<string, byte[]> _publicKeysMap = new Dictionary<string, byte[]>();

		public byte[] MachinePrivateKey { get; set; } = new byte[32];

		public void UpdatePeers((string peer, string publicKey)[] peerPublicKeyDataArray)
		{
			_publicKeysMap.Clear();
			foreach (var (peer, publicKey) in peerPublicKeyDataArray)
			{
				UpdatePeer(peer, publicKey);
			}
		}

		public void UpdatePeer(string peer, string publicKeyData)
		{
			// Convert.FromBase64String throws FormatException on invalid input; inside UpdatePeers
			// the map is then left only partly refilled.
			_publicKeysMap[peer] = Convert.FromBase64String(publicKeyData);
		}

		public byte[] GetKey(string peerIp)
		{
			if (!_publicKeysMap.TryGetValue(peerIp, out var value))
			{
				return null;
			}
			return value;
		}
	}
}
