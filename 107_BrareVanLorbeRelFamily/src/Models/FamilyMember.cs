/*
 * Immutable name and role of one group member, compared by value.
 */
namespace BrareVan.LorbeRel.Family.Models;

internal sealed record FamilyMember(string Name, FamilyRole Role);
