/*
 * Handles a purchase deep link by checking the current user's VPN subscription, without reading
 * the link itself. A subscription that was never activated shows the never-subscribed dialog, and
 * an inactive one shows the not-subscribed dialog with the user's email. Only an active
 * subscription navigates to the dashboard main tab.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

namespace BrareVan.LorbeRel.Products.ProductHub.DeepLinks;

public class PurchaseDeepLinkActionHandler : IDeepLinkHandler
{
    private readonly ICurrentUser _currentUser;
    private readonly ICommonDialogProvider _commonDialogProvider;
    private readonly INavigator _navigator;

    public PurchaseDeepLinkActionHandler(
        ICurrentUser currentUser,
        ICommonDialogProvider commonDialogProvider,
        INavigator navigator)
    {
        _currentUser = currentUser;
        _commonDialogProvider = commonDialogProvider;
        _navigator = navigator;
    }

    public async Task Process(DeepLink deepLink, CancellationToken ct)
    {
        // This test runs before the active-subscription test, so a user who matches both gets the
        // never-subscribed dialog.
        if (_currentUser.IsNotYetActivatedVpnSubscription())
        {
            await _commonDialogProvider.ShowNeverSubscribed("vpn_sub_dialog");
            return;
        }

        if (!_currentUser.IsVpnSubscriptionActive())
        {
            await _commonDialogProvider.ShowNotSubscribed("vpn_sub_dialog", _currentUser.User.Email);
            return;
        }

        // The cancellation token is passed only to navigation; the dialog calls do not receive it.
        await _navigator.NavigateToMainTab("dashboard", ct);
    }
}
