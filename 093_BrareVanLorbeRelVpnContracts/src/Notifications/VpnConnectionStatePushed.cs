/*
 * Immutable value telling only whether the VPN is connected.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public readonly record struct VpnConnectionStatePushed(bool VpnConnected);
