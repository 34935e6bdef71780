/*
 * Pipeline step that retries an authorized request once after renewing the token. Requests without
 * RequiresAuthorization pass through. A valid token gets one attempt, and that result is kept
 * unless the server answered unauthorized. An invalid token, or an unauthorized answer, triggers
 * TryRenew. Success calls the rest of the chain again; failure records an error and returns
 * default.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Exceptions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Authorization
{
    internal class TokenRenewalBehavior<TRequest, TResponse>(
        ITokenService tokenService,
        ILogger<TokenRenewalBehavior<TRequest, TResponse>> logger
    ) : IPipelineBehavior<TRequest, TResponse>
        where TRequest : HttpRequestCommand
    {
        private readonly ITokenService _tokenService = tokenService;
        private readonly ILogger<TokenRenewalBehavior<TRequest, TResponse>> _logger = logger;

        /// <summary>
        /// Trace: a valid token and a 401 on the first call mean next() runs twice, with renewal in
        /// between. An invalid token means next() runs at most once, after renewal.
        /// </summary>
        public async Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken, RequestHandlerDelegate<TResponse> next)
        {
            if (!request.RequiresAuthorization)
            {
                return await next().ConfigureAwait(false);
            }

            var token = await _tokenService.GetCurrent(request.State.CancellationToken).ConfigureAwait(false);
            if (token.IsValid)
            {
                // The first attempt's result is returned unless the server answered unauthorized.
                var response = await next().ConfigureAwait(false);
                if (!request.State.IsUnauthorized)
                {
                    return response;
                }
            }

            // Reached both for an invalid token and for a valid token that the server rejected,
            // although the message names only the first.
            _logger.LogDebug("Token is invalid");
            try
            {
                // The old token is handed to TryRenew, and the state's token, not the method
                // parameter, cancels it.
                var renewalResult = await _tokenService.TryRenew(token, request.State.CancellationToken).ConfigureAwait(false);
                if (renewalResult.Success)
                {
                    // The second result is returned without checking IsUnauthorized again, so
                    // there is never a third attempt.
                    return await next().ConfigureAwait(false);
                }

                request.SetError(ErrorType.InvalidOrExpiredToken);
            }
            catch (TokenRenewalHttpException ex)
            {
                request.SetError(ex.Error);
            }

            return default;
        }
    }
}
