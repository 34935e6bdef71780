/*
 * The outcome of a device registration: success means a non-null DeviceId; otherwise Error,
 * Failure and Exception say what went wrong.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed record DeviceRegistrationResult(
    string? DeviceId,
    string? Error,
    FamilyApiFailure Failure = FamilyApiFailure.None,
    Exception? Exception = null)
{
    [MemberNotNullWhen(true, nameof(DeviceId))]
    public bool IsSuccess => DeviceId is not null;
}
