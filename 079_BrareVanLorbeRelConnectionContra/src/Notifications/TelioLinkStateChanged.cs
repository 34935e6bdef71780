/*
 * Reports a link state change with both the previous and new states.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

public record struct TelioLinkStateChanged(
    LinkState PreviousLinkState,
    LinkState LinkState);
