/*
 * Carries a VPN state together with the peer's public key, endpoint and an isVPN flag for
 * state-change notifications.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Entities;

/// <summary>
/// Readonly struct, so each value is fixed once the constructor assigns it.
/// </summary>
public readonly struct TelioEventArgs
{
    public TelioEventArgs(VpnState state, string publicKey, string endpoint, bool isVPN)
    {
        State = state;
        PublicKey = publicKey;
        Endpoint = endpoint;
        IsVPN = isVPN;
    }

    public VpnState State { get; }

    public string PublicKey { get; }

    public string Endpoint { get; }

    public bool IsVPN { get; }
}
