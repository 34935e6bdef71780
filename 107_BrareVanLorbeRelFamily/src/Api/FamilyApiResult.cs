/*
 * The outcome of a call that returns no data. Success depends only on Error being null, and the
 * shared Success instance has Failure set to None.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed record FamilyApiResult(string? Error, FamilyApiFailure Failure, Exception? Exception = null)
{
    public static readonly FamilyApiResult Success = new(null, FamilyApiFailure.None);

    [MemberNotNullWhen(false, nameof(Error))]
    public bool IsSuccess => Error is null;
}
