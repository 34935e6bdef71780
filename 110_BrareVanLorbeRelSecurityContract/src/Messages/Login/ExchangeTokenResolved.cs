/*
 * Declares a value-equal record carrying a token-resolve success flag and its login action.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

using global::LorbeRel.Core.Models.Notifications.Login;

public record ExchangeTokenResolved(bool IsTokenResolveSuccess, LoginAction LoginAction)
    : TimestampedAuthEvent;
