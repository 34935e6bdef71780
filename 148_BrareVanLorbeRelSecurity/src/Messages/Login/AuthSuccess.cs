/*
 * Timestamped authentication event with no payload of its own.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record AuthSuccess : TimestampedAuthEvent;
