/*
 * Family feature state; a true IsAvailable lets nullable analysis treat Membership as non-null.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Family.Availability;

internal interface IFamilyAvailability
{
    bool IsEnabled { get; }

    [MemberNotNullWhen(true, nameof(Membership))]
    bool IsAvailable
    {
        [MemberNotNullWhen(true, nameof(Membership))]
        get;
    }

    Models.FamilyMembership? Membership { get; }

    bool IsMembershipKnown { get; }
}
