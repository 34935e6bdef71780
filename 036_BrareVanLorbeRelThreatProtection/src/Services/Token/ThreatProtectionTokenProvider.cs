using BrareVan.LorbeRel.Security.Contracts.Tokens;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;

/// <summary>
/// The signed-in user's access token for the TP service; an empty string when there is none.
/// </summary>
internal sealed class ThreatProtectionTokenProvider(IValidAccessTokenProvider tokens) : IThreatProtectionTokenProvider
{
    public async Task<string> GetAccessToken(bool forceNew)
    {
        var token = forceNew
            ? await tokens.GetNewToken(CancellationToken.None).ConfigureAwait(false)
            : await tokens.GetValidToken(CancellationToken.None).ConfigureAwait(false);
        return token?.AccessToken ?? string.Empty;
    }
}
