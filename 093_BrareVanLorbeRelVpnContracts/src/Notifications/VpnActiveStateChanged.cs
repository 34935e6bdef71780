/*
 * Immutable value carrying only whether the VPN is active.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public readonly record struct VpnActiveStateChanged(bool IsActive);
