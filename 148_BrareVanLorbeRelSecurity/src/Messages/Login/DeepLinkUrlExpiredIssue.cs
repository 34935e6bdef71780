/*
 * Timestamped login event for an expired deep-link URL, carrying the login action in use.
 */
using LorbeRel.Core.Models.Notifications.Login;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record DeepLinkUrlExpiredIssue(
    LoginAction LoginAction) : TimestampedAuthEvent;
