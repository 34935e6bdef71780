using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Management.Entities;

/// <summary>
/// State of a tunnel peer: a VPN server when IsVPN, a meshnet peer otherwise.
/// </summary>
public readonly record struct TelioEventArgs(VpnState State, string PublicKey, string Endpoint, bool IsVPN);
