/*
 * Carries the groups returned by a call together with an optional error, where a non-null error
 * marks failure.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed record UserGroupsResult(UserGroupContract[] Groups, string? Error = null)
{
    [MemberNotNullWhen(returnValue: false, nameof(Error))]
    public bool IsSuccess => Error is null;
}
