/*
 * Publishes token updated events carrying the access token and expiry, and token invalidated
 * events carrying only the access token.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using LorbeRel.Core.Models.Notifications.Login;

namespace BrareVan.LorbeRel.Security.Tokens;

public class TokenEventNotifier : ITokenEventNotifier
{
    private readonly IEventSource _events;
    private readonly ILogger<TokenEventNotifier> _logger;

    public TokenEventNotifier(IEventSource events, ILogger<TokenEventNotifier> logger)
    {
        _events = events;
        _logger = logger;
    }

    public void TokenUpdated(Token token)
    {
        // The publish task is passed to SafeIgnore with the logger instead of being awaited, and
        // CancellationToken.None is used, so callers return without waiting for delivery.
        _events.Publish(new TokenUpdated(token.AccessToken, token.ExpiresAt), CancellationToken.None).SafeIgnore(_logger);
    }

    public void TokenInvalid(Token token)
    {
        _events.Publish(new TokenInvalidated(token.AccessToken), CancellationToken.None).SafeIgnore(_logger);
    }
}
