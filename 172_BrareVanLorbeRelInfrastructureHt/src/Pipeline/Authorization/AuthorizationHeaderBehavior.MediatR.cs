/*
 * Pipeline step that adds a bearer credential to outgoing requests that need authorization and
 * converts token problems into errors on the request. Requests without RequiresAuthorization pass
 * straight through. Otherwise the current token is fetched and checked; on failure the chain stops
 * early, and after the call an unauthorized server answer is recorded as an error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Tokens;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Authorization
{
    internal class AuthorizationHeaderBehavior<TRequest, TResponse>
        : IPipelineBehavior<TRequest, TResponse>
        where TRequest : HttpRequestCommand
    {
        private readonly ITokenService _tokenService;
        private readonly ILogger<AuthorizationHeaderBehavior<TRequest, TResponse>> _logger;

        public AuthorizationHeaderBehavior(ITokenService tokenService, ILogger<AuthorizationHeaderBehavior<TRequest, TResponse>> logger)
        {
            _tokenService = tokenService;
            _logger = logger;
        }

        /// <summary>
        /// Uses request.State.CancellationToken for the token lookup rather than the
        /// cancellationToken parameter.
        /// </summary>
        public async Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken, RequestHandlerDelegate<TResponse> next)
        {
            if (!request.RequiresAuthorization)
            {
                return await next().ConfigureAwait(false);
            }

            var token = await _tokenService.GetCurrent(request.State.CancellationToken).ConfigureAwait(false);
            // Emptiness is checked before expiry, so an empty token always reports TokenMissing
            // even if it would also count as expired.
            if (token.IsEmpty)
            {
                request.SetError(ErrorType.TokenMissing);
                _logger.LogError("Token was not found");
                // The remaining behaviors and the HTTP call are skipped; the caller gets
                // default(TResponse), such as null for a reference type, and the reason is stored
                // on the request.
                return default;
            }

            if (token.IsExpired)
            {
                request.SetError(ErrorType.InvalidOrExpiredToken);
                _logger.LogError($"Token is expired. Token expires at: [{token.ExpiresAt}], machine datetime offset: [{DateTimeOffset.UtcNow}]");
                return default;
            }

            // The header must be set before next() so the behaviors below and the actual send see
            // it.
            request.PreparedRequest.Headers.SetAuthorization(token.AccessToken);
            var result = await next().ConfigureAwait(false);
            // The result is still returned after an unauthorized answer, but the request now also
            // carries InvalidOrExpiredToken.
            if (request.State.IsUnauthorized)
            {
                request.SetError(ErrorType.InvalidOrExpiredToken);
                _logger.LogError("Server returned unauthorized, token may be invalid or expired");
            }

            return result;
        }
    }
}
