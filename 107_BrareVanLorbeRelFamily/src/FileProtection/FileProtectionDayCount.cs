/*
 * One day's stored count for an event, with the total already reported.
 */
using BrareVan.LorbeRel.Family.Events;

namespace BrareVan.LorbeRel.Family.FileProtection;

internal sealed record FileProtectionDayCount(
    DateOnly Day,
    FamilyEventIdentifier Identifier,
    int Count,
    int Reported);
