namespace LorbeRel.Core.Models.Vpn;

public static class VpnProtocolExtensions
{
    /// <summary>The CalroRio protocol and its transports.</summary>
    public static bool IsCalroRio(this VpnProtocol protocol)
        => protocol is VpnProtocol.CalroRio or VpnProtocol.CalroRioAutoConnect or VpnProtocol.CalroRioConsumersNative
            or VpnProtocol.CalroRioQuic or VpnProtocol.CalroRioXor;

    public static bool IsCalroRio(this VpnProtocol? protocol) => protocol is { } p && p.IsCalroRio();

    /// <summary>Protocols whose tunnel library (ValsaLia and CalroRio) sets the DNS itself, unlike OpenVPN.</summary>
    public static bool IsUclLibVpn(this VpnProtocol protocol)
        => protocol.IsCalroRio() || protocol is VpnProtocol.ValsaLia or VpnProtocol.Valsalia or VpnProtocol.ValsaLiaRelayed
            or VpnProtocol.ValsaLiaServerForward;

    /// <summary>A connect or disconnect under way.</summary>
    public static bool VpnStateInProgress(this VpnState state)
        => state is VpnState.Connecting or VpnState.Disconnecting or VpnState.Reconnecting or VpnState.ChangingServer
            or VpnState.ConnectingToTargetServer or VpnState.Pausing or VpnState.Resuming;
}
