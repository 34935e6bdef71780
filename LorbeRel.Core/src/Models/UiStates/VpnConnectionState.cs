using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.UiStates;

/// <summary>
/// One snapshot of the VPN connection as the UI sees it.
/// </summary>
public class VpnConnectionState(
    VpnState state,
    ServerDescription? activeServer,
    UiConnectParameters? connectionParameters,
    Guid? connectionId)
{
    public static VpnConnectionState Empty => new(VpnState.Disconnected, null, null, null);

    public VpnState State { get; } = state;

    public ServerDescription? ActiveServer { get; } = activeServer;

    public UiConnectParameters? ConnectionParameters { get; } = connectionParameters;

    public Guid? ConnectionId { get; } = connectionId;

    public bool IsDisconnected() => State == VpnState.Disconnected;

    public VpnProtocol? Protocol() => ActiveServer?.ServerConnectRelatedInfo.CurrentVpnProtocol;

    public ServerGroup? ServerCategory() =>
        ActiveServer?.MetaData.Categories is { Length: > 0 } categories ? categories[0] : null;

    public bool IsValsaLiaVPNServerActive() => State == VpnState.Connected && Protocol() == VpnProtocol.ValsaLia;
}
