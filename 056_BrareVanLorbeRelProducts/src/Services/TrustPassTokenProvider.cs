/*
 * Obtains a trusted-pass token for the current user with an authorized POST to the trusted-token
 * endpoint through the injected HTTP processor, and on failure logs an error and returns null.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Products.Models;

namespace BrareVan.LorbeRel.Products.Services;

internal class TrustPassTokenProvider : ITrustPassTokenProvider
{
    private const string TrustedPassTokenEndpoint = "v1/users/oauth/tokens/trusted";

    private readonly IHttpRequestProcessor _http;
    private readonly ILogger<TrustPassTokenProvider> _logger;

    public TrustPassTokenProvider(IHttpRequestProcessor http,
                                  ILogger<TrustPassTokenProvider> logger)
    {
        _http = http;
        _logger = logger;
    }

    public async Task<TrustedPassToken?> CreateCurrentUserTrustPassToken()
    {
        var command = HttpRequestCommandFactory.CreateAuthorized(
            (ResourceUri)TrustedPassTokenEndpoint,
            HttpMethod.Post);

        // The request runs without cancellation, and ConfigureAwait(false) lets the rest of the
        // method continue off the caller's synchronization context.
        var result = await _http.Execute<TrustedPassToken>(command, CancellationToken.None)
                                .ConfigureAwait(continueOnCapturedContext: false);
        // Null is returned when the result reports a failure with an exception or carries no data;
        // in the no-data case the logged exception may be null.
        if (result is { IsSuccess: false, Exception: not null } || result.Data is null)
        {
            _logger.LogError(result.Exception, "Failed to get trusted pass token");
            return null;
        }

        return result.Data;
    }
}
