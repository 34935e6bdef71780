/*
 * Contract that records the current VPN connection status and decides, for a given status, whether
 * to skip a timeout.
 */
namespace BrareVan.LorbeRel.Vpn.Handlers;

using BrareVan.LorbeRel.Vpn.Contracts.Models;

internal interface IConnectionLimitTracker
{
    void SetCurrentStatus(VpnConnectionStatus status);
    bool ShouldSkipTimeout(VpnConnectionStatus status);
}
