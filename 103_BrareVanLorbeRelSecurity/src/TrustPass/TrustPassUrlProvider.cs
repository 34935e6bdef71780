/*
 * Turns a page URL into one carrying a trusted pass token. A host that the host policy rejects
 * gets its URL back unchanged. Otherwise an authorized POST fetches a token, and the token and
 * owner id are appended as query parameters. When no token comes back, the plain URL is returned.
 */
using global::LorbeRel.Infrastructure.Extensions;
using global::LorbeRel.Shared;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;

namespace BrareVan.LorbeRel.Security.TrustPass;

internal class TrustPassUrlProvider : ITrustPassUrlProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly ILogger<TrustPassUrlProvider> _log;

    public TrustPassUrlProvider(
        IHttpRequestProcessor httpRequestProcessor,
        ILogger<TrustPassUrlProvider> logger)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _log = logger;
    }

    public async Task<Uri> GetUrlWithTrustPass(string initialPageUrl)
    {
        _log.LogDebug("Creating trusted pass URI");

        // new Uri throws on a relative or malformed string, and nothing here catches that
        // exception.
        var pageUri = new Uri(initialPageUrl);

        // The policy check comes before any network call, so a rejected host never triggers a
        // token request.
        if (!TrustedPassHostPolicy.MayReceiveToken(pageUri))
        {
            _log.LogWarning(
                "Not attaching a trusted pass token: {Host} is not a first-party host",
                pageUri.IdnHost);
            return pageUri;
        }

        var trustedPassToken = await CreateTrustedPassToken().ConfigureAwait(false);

        _log.LogDebug("Trust pass token created");

        if (trustedPassToken is null)
        {
            return pageUri;
        }

        var urlWithToken = pageUri.AddNonEmptyParameter("trusted_pass_token", trustedPassToken.Token)
            .AddNonEmptyParameter("owner_id", trustedPassToken.OwnerId);

        _log.LogDebug("Trusted URI created");

        return urlWithToken;
    }

    private async Task<TrustedPassToken?> CreateTrustedPassToken()
    {
        // Caps the token request at three seconds, and the source is disposed when the method
        // returns.
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(3));
        var httpRequestCommand =
            HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/oauth/tokens/trusted", HttpMethod.Post);
        // Only Data is kept, so a result without a body yields null, and the caller then falls
        // back to the URL without a token.
        return (await _httpRequestProcessor.Execute<TrustedPassToken>(httpRequestCommand, cts.Token)
            .ConfigureAwait(false)).Data;
    }
}
