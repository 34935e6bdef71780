using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Entities
{
    /// <summary>
    /// Data about state of a tunnel
    /// </summary>
    public struct TelioEventArgs
    {
        /// <summary>
        /// isVPN is true for a VPN peer and false for a meshnet peer.
        /// </summary>
        public TelioEventArgs(VpnState state, string publicKey, string endpoint, bool isVPN)
        {
            State = state;
            PublicKey = publicKey;
            Endpoint = endpoint;
            IsVPN = isVPN;
        }

        /// <summary>
        /// The reason or issue that contributed to the event
        /// </summary>
        public VpnState State { get; private set; }

        /// <summary>
        /// Public key of a server
        /// </summary>
        public string PublicKey { get; private set; }

        /// <summary>
        /// The connection IP address
        /// </summary>
        public string Endpoint { get; private set; }

        /// <summary>
        /// Peer is meshnet when false, vpn when true
        /// </summary>
        public bool IsVPN { get; private set; }
    }
}
