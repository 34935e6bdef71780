/*
 * Attaches the access token to requests that need authorization, and turns token problems into
 * request errors instead of sending the call. Requests not marked as requiring authorization pass
 * straight through. A missing or expired token ends processing here, so later handlers never run.
 * Otherwise the header is set, the rest of the chain runs, and an unauthorized server reply is
 * recorded as an invalid or expired token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Authorization;

internal class AuthorizationHeaderBehavior : BaseHttpHandler
{
    private readonly ITokenProvider _tokenProvider;
    private readonly ILogger<AuthorizationHeaderBehavior> _logger;

    public AuthorizationHeaderBehavior(ITokenProvider tokenProvider, ILogger<AuthorizationHeaderBehavior> logger)
    {
        _tokenProvider = tokenProvider;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        if (!request.RequiresAuthorization)
        {
            await Next(request, ct).ConfigureAwait(false);
            return;
        }

        var token = await _tokenProvider.Get(ct).ConfigureAwait(false);
        // Checked before expiry, so an absent token reports TokenMissing rather than an expiry
        // error.
        if (token.IsEmpty)
        {
            request.SetError(ErrorType.TokenMissing);
            _logger.LogError("Token was not found");
            return;
        }

        if (token.IsExpired)
        {
            request.SetError(ErrorType.InvalidOrExpiredToken);
            // Logs both the token's expiry and the local UTC clock, so a clock difference can be
            // spotted.
            _logger.LogError("Token is expired. Token expires at: [{ExpiresAt}], machine datetime offset: [{MachineTime}]", token.ExpiresAt, DateTimeOffset.UtcNow);
            return;
        }

        request.PreparedRequest.Headers.SetAuthorization(token.AccessToken);
        await Next(request, ct).ConfigureAwait(false);

        // Runs after the inner handlers, so the server's reply can flag a token that passed the
        // local checks.
        if (request.State.IsUnauthorized)
        {
            request.SetError(ErrorType.InvalidOrExpiredToken);
            _logger.LogError("Server returned unauthorized, token may be invalid or expired");
        }
    }
}
