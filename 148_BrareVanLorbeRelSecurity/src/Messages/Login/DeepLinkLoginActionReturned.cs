/*
 * Timestamped authentication event carrying the LoginAction returned by a deep link.
 */
using LorbeRel.Core.Models.Notifications.Login;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record DeepLinkLoginActionReturned(LoginAction LoginAction) : TimestampedAuthEvent;
