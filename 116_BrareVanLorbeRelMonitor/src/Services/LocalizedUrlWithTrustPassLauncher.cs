/*
 * Opens an address in the browser after passing it through the trust-pass provider, with an
 * optional localizing step in between. Both methods await the provider first because the browser
 * needs its result. The localized variant then adds the language parameter to the address the
 * provider returned, so that parameter appears on the address that is finally opened.
 */
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class LocalizedUrlWithTrustPassLauncher : ILocalizedUrlWithTrustPassLauncher
{
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBrowser _browser;

    public LocalizedUrlWithTrustPassLauncher(
        ITrustPassUrlProvider trustPassUrlProvider,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
    }

    public async Task OpenUrlWithTrustPass(string url)
    {
        // ConfigureAwait(false) lets the rest of the method run on any thread, so the browser call
        // is not tied to the caller's context.
        var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(url).ConfigureAwait(false);
        await _browser.Open(trustPassUrl.ToString()).ConfigureAwait(false);
    }

    public async Task OpenLocalizedUrlWithTrustPass(string url)
    {
        var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(url).ConfigureAwait(false);
        // Localization runs after the trust-pass step, so it changes the returned address and not
        // the input string.
        var localizedTrustPassUrl = _localizedUrlProvider.Localize(trustPassUrl);
        await _browser.Open(localizedTrustPassUrl.ToString()).ConfigureAwait(false);
    }
}
