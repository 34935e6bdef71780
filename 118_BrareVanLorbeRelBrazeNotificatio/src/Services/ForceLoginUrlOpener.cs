using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Application;
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.BrazeNotifications.Services;

/// <summary>
/// Opens notification links so that the user arrives logged in on the account site: https links to the
/// domain of the remote config's subscription page get a TrustPass; any other link opens as it is.
/// </summary>
internal class ForceLoginUrlOpener(IConfiguration configuration, IUrlWithTrustPassLauncher trustPassLauncher, IBrowser browser)
    : IForceLoginUrlOpener
{
    public bool ShouldAttachTrustPass(Uri url) =>
        url.Scheme == Uri.UriSchemeHttps
        && Uri.TryCreate(configuration["MySubscriptionUrl"], UriKind.Absolute, out var accountPage)
        && BaseDomain(url.Host).Equals(BaseDomain(accountPage.Host), StringComparison.OrdinalIgnoreCase);

    public Task OpenUrl(Uri url) =>
        ShouldAttachTrustPass(url) ? trustPassLauncher.OpenUrlWithTrustPass(url.AbsoluteUri) : browser.Open(url.AbsoluteUri);

    /// <summary> The last two labels of a host: "my.example.com" gives "example.com". </summary>
    private static string BaseDomain(string host) => string.Join('.', host.Split('.').TakeLast(2));
}
