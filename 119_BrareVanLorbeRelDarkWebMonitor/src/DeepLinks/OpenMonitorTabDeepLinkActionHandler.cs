/*
 * Handles a deep link by opening the dark web monitor main tab. It does not read the link's
 * content and passes the cancellation token on to the navigator.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.DarkWebMonitor.Common;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.DarkWebMonitor.DeepLinks;

internal class OpenMonitorTabDeepLinkActionHandler : IDeepLinkHandler
{
    private readonly INavigator _navigator;

    public OpenMonitorTabDeepLinkActionHandler(INavigator navigator)
    {
        _navigator = navigator;
    }

    public Task Process(DeepLink deepLink, CancellationToken ct)
    {
        // The token becomes a NavigationUri through an explicit cast. The navigator's own task is
        // returned.
        return _navigator.NavigateToMainTab((NavigationUri)Navigation.DarkWebMonitorUrlToken, ct);
    }
}
