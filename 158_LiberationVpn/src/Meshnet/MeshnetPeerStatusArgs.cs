/*
 * Carries one meshnet peer's hostname together with its state, expressed as a VPN connection
 * state.
 */
using Liberation.Vpn.Meshnet.Models;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Meshnet
{
    public class MeshnetPeerStatusArgs
    {
        public VpnState PeerState { get; }
        public string Hostname { get; }

        public MeshnetPeerStatusArgs(VpnState peerState, string hostname)
        {
            PeerState = peerState;
            Hostname = hostname;
        }
    }
}
