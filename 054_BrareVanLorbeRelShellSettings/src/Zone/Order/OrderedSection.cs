/*
 * Holds one section's card flag, its ordered items and its placement, which is inline by default.
 */
using BrareVan.LorbeRel.Shell.Settings.Configuration;

namespace BrareVan.LorbeRel.Shell.Settings.Zone.Order;

internal sealed record OrderedSection(
    bool IsCard,
    OrderedGroupItems Items,
    SectionPlacement Placement = SectionPlacement.Inline);
