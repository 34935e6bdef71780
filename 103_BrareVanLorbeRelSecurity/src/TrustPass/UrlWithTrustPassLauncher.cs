/*
 * Opens a URL in the browser after the trust pass provider has had the chance to add a token. The
 * browser receives the string form of whatever URI the provider returns, with or without the
 * token.
 */
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.Security.TrustPass;

public class UrlWithTrustPassLauncher : IUrlWithTrustPassLauncher
{
    private readonly IBrowser _browser;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;

    public UrlWithTrustPassLauncher(
        IBrowser browser,
        ITrustPassUrlProvider trustPassUrlProvider)
    {
        _browser = browser;
        _trustPassUrlProvider = trustPassUrlProvider;
    }

    public async Task OpenUrlWithTrustPass(string url)
    {
        var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(url).ConfigureAwait(false);
        await _browser.Open(urlWithTrustPass.ToString()).ConfigureAwait(false);
    }
}
