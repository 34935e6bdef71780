/*
 * Handles a deep link by navigating to the threat protection domain's URI, whatever the link
 * contains, passing the caller's cancellation token on to the navigator and returning its task.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;

namespace BrareVan.LorbeRel.ThreatProtection.UI.DeepLinks;

internal class NavigationDeepLinkHandler : IDeepLinkHandler
{
    private readonly INavigator _navigator;

    public NavigationDeepLinkHandler(INavigator navigator)
    {
        _navigator = navigator;
    }

    public Task Process(DeepLink deepLink, CancellationToken ct)
    {
        return _navigator.Navigate(ThreatProtectionDomain.Uri, ref ct);
    }
}
