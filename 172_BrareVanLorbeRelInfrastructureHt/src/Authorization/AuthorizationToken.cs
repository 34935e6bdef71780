/*
 * Immutable pair of access and renewal tokens with an expiry time. The token is valid only while
 * the access token is non-blank and the expiry lies in the future.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization;

public sealed record AuthorizationToken(string AccessToken, string RenewalToken, DateTimeOffset ExpiresAt)
{
    public string AccessToken { get; init; } = AccessToken;
    public string RenewalToken { get; init; } = RenewalToken;
    public DateTimeOffset ExpiresAt { get; init; } = ExpiresAt;

    /// <summary>
    /// A blank access token makes IsEmpty true, and the MinValue expiry makes IsExpired true.
    /// </summary>
    internal static readonly AuthorizationToken Empty = new(string.Empty, string.Empty, DateTimeOffset.MinValue);

    public bool IsEmpty => string.IsNullOrWhiteSpace(AccessToken);
    public bool IsValid => !IsEmpty && !IsExpired;
    public bool IsExpired => ExpiresAt <= DateTimeOffset.UtcNow;
}
