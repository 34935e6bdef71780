/*
 * Timestamped login event for an exchange token that is null or empty, carrying the login action.
 */
using LorbeRel.Core.Models.Notifications.Login;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record ExchangeTokenNullOrEmpty(
    LoginAction LoginAction) : TimestampedAuthEvent;
