using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace LorbeRel.Service.Extensions;

public static class VpnStateExtensions
{
    /// <summary>
    /// Every state but a disconnected or exited VPN counts as enabled, so a connection in progress is on.
    /// </summary>
    public static bool IsEnabled(this VpnState state) => state is not (VpnState.Disconnected or VpnState.Exit);
}
