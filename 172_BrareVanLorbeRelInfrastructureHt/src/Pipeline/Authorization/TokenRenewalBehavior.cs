using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Authorization;

/// <summary>
/// Provides behavior to renew authentication tokens during HTTP requests.
/// </summary>
/// <remarks>
/// This class ensures that HTTP requests are authenticated with a valid token by
/// checking the token's validity, renewing it if necessary, and retrying the request.
/// </remarks>
internal class TokenRenewalBehavior : BaseHttpHandler
{
    private readonly ITokenProvider _tokenProvider;
    private readonly ILogger<TokenRenewalBehavior> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="TokenRenewalBehavior"/> class.
    /// </summary>
    /// <param name="tokenProvider">Responible for providing a token.</param>
    /// <param name="logger">Responsible for this class logging.</param>
    public TokenRenewalBehavior(ITokenProvider tokenProvider, ILogger<TokenRenewalBehavior> logger)
    {
        _tokenProvider = tokenProvider;
        _logger = logger;
    }

    /// <inheritdoc />
    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        // Requests that need no authorization skip the token lookup and renewal entirely and pass
        // straight to the next handler.
        if (!request.RequiresAuthorization)
        {
            await Next(request, ct).ConfigureAwait(false);
            return;
        }

        AuthorizationToken token = await _tokenProvider.Get(ct).ConfigureAwait(false);

        // if token not valid or request returned unauthorized -> renew token -> second try with new token
        if (token.IsValid)
        {
            await Next(request, ct).ConfigureAwait(false);

            // A valid token can still be rejected by the backend; only an unauthorized result
            // falls through to renewal, any other outcome is final.
            if (!request.State.IsUnauthorized)
            {
                return;
            }
        }

        _logger.LogDebug("Token is invalid");

        // Reached either when the token was already invalid or when the first attempt came back
        // unauthorized, so at most two calls to Next happen per request.
        ErrorType renewalResult = await _tokenProvider.TryRenew(token, ct).ConfigureAwait(false);
        if (renewalResult != ErrorType.NoError)
        {
            // A failed renewal stops here with the renewal error recorded on the request; Next is
            // not called again.
            request.SetError(renewalResult);
            return;
        }

        // Second and last attempt; if it is still unauthorized, that result is kept and nothing
        // renews again.
        await Next(request, ct).ConfigureAwait(false);
    }
}
