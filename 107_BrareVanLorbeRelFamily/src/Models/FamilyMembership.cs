/*
 * Snapshot of the viewer's family group: role, seat counts, event and alert flags, group name and
 * member list.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Family.Models;

internal sealed record FamilyMembership(
    FamilyRole Role,
    int MaxSeats,
    int UsedSeats,
    bool ShouldSendEvents,
    bool? ShouldSendAlerts = null)
{
    public string GroupName { get; init; } = string.Empty;

    public IReadOnlyList<FamilyMember> Members { get; init; } = [];

    /// <summary>
    /// Default record equality compares the Members list by reference, so this compares members in
    /// order by value; a null and a false ShouldSendAlerts stay unequal.
    /// </summary>
    public bool Equals(FamilyMembership? other)
    {
        return other != null
            && Role == other.Role
            && MaxSeats == other.MaxSeats
            && UsedSeats == other.UsedSeats
            && ShouldSendEvents == other.ShouldSendEvents
            && ShouldSendAlerts == other.ShouldSendAlerts
            && GroupName == other.GroupName
            && Members.SequenceEqual(other.Members);
    }

    /// <summary>
    /// Uses the member count instead of the contents, which still agrees with Equals because equal
    /// sequences have equal counts.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(
        Role,
        MaxSeats,
        UsedSeats,
        ShouldSendEvents,
        ShouldSendAlerts,
        GroupName,
        Members.Count);
}
