/*
 * Adds the current user's trusted-pass token and owner id to a URL's query, only when
 * TrustedPassHostPolicy lets the URL receive a token and a token is obtained.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;

namespace BrareVan.LorbeRel.Products.Services;

internal class AuthenticatedUrlBuilder : IAuthenticatedUrlBuilder
{
    private readonly ITrustPassTokenProvider _tokenProvider;

    public AuthenticatedUrlBuilder(ITrustPassTokenProvider tokenProvider)
    {
        _tokenProvider = tokenProvider;
    }

    public async Task<string> Build(string url)
    {
        if (string.IsNullOrWhiteSpace(url) || !TrustedPassHostPolicy.MayReceiveToken(url))
        {
            // A null URL becomes an empty string, while blank or disallowed URLs come back
            // unchanged.
            return url ?? string.Empty;
        }

        var trustedPassToken = await _tokenProvider.CreateCurrentUserTrustPassToken();
        if (trustedPassToken is null)
        {
            return url;
        }

        return url.AddQueryParameter("trusted_pass_token", trustedPassToken.Token)
                  .AddQueryParameter("owner_id", trustedPassToken.OwnerId);
    }
}
