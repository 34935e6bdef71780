/*
 * Handles an incoming deep link by switching the shell to the main tab named "darkWebMonitor",
 * using the injected navigator.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.DarkWebMonitor.DeepLinks;

internal class OpenMonitorTabDeepLink : IDeepLinkHandler
{
    private readonly INavigator _navigator;

    public OpenMonitorTabDeepLink(INavigator navigator)
    {
        _navigator = navigator;
    }

    public Task Process(DeepLink deepLink, CancellationToken ct)
    {
        // Neither the link's data nor the cancellation token is used, and the navigator's task is
        // returned directly without awaiting.
        return _navigator.NavigateToMainTab((NavigationUri)"darkWebMonitor");
    }
}
