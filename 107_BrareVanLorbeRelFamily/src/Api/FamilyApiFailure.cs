/*
 * Outcome of a family API call, where None means no failure.
 */
namespace BrareVan.LorbeRel.Family.Api;

internal enum FamilyApiFailure
{
    None,
    Temporary,
    DeviceLimitReached,
    Rejected
}
