using System;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// A new access token was stored; published to the other processes.
/// </summary>
public sealed record TokenUpdated(string Token, DateTimeOffset ExpiresAt);
