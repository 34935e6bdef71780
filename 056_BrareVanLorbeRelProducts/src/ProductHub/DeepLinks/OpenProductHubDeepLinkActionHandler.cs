/*
 * Responds to a deep link by switching the main tab to the product hub, without reading the link
 * itself.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

namespace BrareVan.LorbeRel.Products.ProductHub.DeepLinks;

internal class OpenProductHubDeepLinkActionHandler : IDeepLinkHandler
{
    private readonly INavigator _navigator;

    public OpenProductHubDeepLinkActionHandler(INavigator navigator)
    {
        _navigator = navigator;
    }

    public Task Process(DeepLink deepLink, CancellationToken ct)
    {
        // The navigation task is returned without being awaited, so the caller's await sees when
        // it completes or faults.
        return _navigator.NavigateToMainTab("productHub", ct);
    }
}
