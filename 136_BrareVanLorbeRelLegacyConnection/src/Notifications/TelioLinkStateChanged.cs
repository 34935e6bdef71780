/*
 * Carries a link state transition as its old and new value, compared by value.
 */
#region

using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

#endregion

#nullable enable
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public record struct TelioLinkStateChanged(LinkState PreviousLinkState, LinkState LinkState);
