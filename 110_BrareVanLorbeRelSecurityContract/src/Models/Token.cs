using System;

namespace BrareVan.LorbeRel.Security.Contracts.Models;

/// <summary>
/// An access token is valid while it is set and not past ExpiresAt; a set renewal token can obtain a new one.
/// </summary>
public sealed record Token(string AccessToken, string RenewalToken, DateTimeOffset ExpiresAt)
{
    public static Token Empty { get; } = new(string.Empty, string.Empty, DateTimeOffset.MinValue);

    public bool IsEmpty => string.IsNullOrEmpty(AccessToken);

    public bool IsValid => !IsEmpty && ExpiresAt > DateTimeOffset.UtcNow;

    public bool IsRenewValid => !string.IsNullOrEmpty(RenewalToken);

    public bool IsExpired => ExpiresAt <= DateTimeOffset.UtcNow;
}
