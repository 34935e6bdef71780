/*
 * Timestamped login event for a failure to resolve the exchange token, carrying the login action.
 */
using LorbeRel.Core.Models.Notifications.Login;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record ExchangeTokenResolutionFailure(
    LoginAction LoginAction) : TimestampedAuthEvent;
