using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

/// <summary>
/// Opens the checkout page (from remote config) in the browser, signed in through a trust pass.
/// </summary>
internal sealed class WebLinkLauncher(IBrowser browser, IRemoteConfigSettingsManager settings, ITrustPassUrlProvider trustPass)
    : IWebLinkLauncher
{
    public async Task OpenThreatProtectionProCheckoutUcpUrl(CancellationToken ct)
    {
        var url = await trustPass.GetUrlWithTrustPass(await settings.GetCheckoutUcpUrl());
        await browser.Open(url.ToString());
    }
}
