/*
 * Watches the featured deal banner and marks the deals area with a red dot when a logged-in user
 * gets a new deal. The check runs after startup through a periodic task every 24 hours, and again
 * whenever the user changes. Each check first clears the VPN expiration and auto-renewal caches so
 * the banner selector works from fresh status. It then compares the selected banner's name with
 * the last deal name kept in the app deals settings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.FeaturedBanner;
using BrareVan.LorbeRel.Products.FeaturedBanner.Banners;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels;
using BrareVan.LorbeRel.Products.Settings;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Products.ProductHub.StateMonitoring;

internal class DealsStateMonitor : IAfterStartup, IOnUserChange
{
    private readonly IAppDealsSettingsStore _appDealsSettings;
    private readonly IBannerSelector _bannerSelector;
    private readonly IVpnAutoRenewalStatusChecker _vpnAutoRenewalStatusChecker;
    private readonly IVpnExpirationStatusChecker _vpnExpirationStatusChecker;
    private readonly ICurrentUser _currentUser;
    private readonly OldProductHubViewModel _productHubViewModel;
    private readonly NullBanner _nullBanner;
    /// <summary>
    /// Static, so every instance shares the one-day period handed to the periodic task factory.
    /// </summary>
    private static readonly TimeSpan _periodicCheckInterval = TimeSpan.FromHours(24);
    private readonly IPeriodicTask _periodicCheckTask;

    public DealsStateMonitor(
        IBannerSelector bannerSelector,
        IPeriodicTaskFactory periodicTaskFactory,
        IAppDealsSettingsStore appDealsSettings,
        OldProductHubViewModel productHubViewModel,
        NullBanner nullBanner,
        IVpnAutoRenewalStatusChecker vpnAutoRenewalStatusChecker,
        IVpnExpirationStatusChecker vpnExpirationStatusChecker,
        ICurrentUser currentUser)
    {
        _bannerSelector = bannerSelector;
        _appDealsSettings = appDealsSettings;
        _productHubViewModel = productHubViewModel;
        _nullBanner = nullBanner;
        _vpnAutoRenewalStatusChecker = vpnAutoRenewalStatusChecker;
        _vpnExpirationStatusChecker = vpnExpirationStatusChecker;
        _currentUser = currentUser;
        _periodicCheckTask = periodicTaskFactory.Create(_periodicCheckInterval);
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        await CheckIfNewDealIsAvailable(cancellationToken);
    }

    public Task OnAfterStartup()
    {
        // Hands the check to the periodic task, which then runs it at the interval above.
        _periodicCheckTask.Start(CheckIfNewDealIsAvailable, true);
        return Task.CompletedTask;
    }

    private async Task CheckIfNewDealIsAvailable(CancellationToken ct)
    {
        // Logged-out users skip the whole check, leaving the stored deal name and the red dot
        // untouched.
        if (!_currentUser.IsLoggedIn())
        {
            return;
        }
        
        _vpnExpirationStatusChecker.ClearCache();
        _vpnAutoRenewalStatusChecker.ClearCache();

        IFeaturedProductBanner banner = await _bannerSelector.GetFeaturedProductBanner();
        string currentDealName = banner.Name;
        string lastAvailableDeal = _appDealsSettings.Cached.LastAvailableDeal;
        // The name is stored on any change, including a switch to the null banner. Going from deal
        // "A" to none and back to "A" therefore shows the red dot again for "A".
        if (currentDealName != lastAvailableDeal)
        {
            await _appDealsSettings.SetLastAvailableDeal(currentDealName);
            // Reaching the null banner records that state but does not raise the red dot or change
            // the view model.
            if (currentDealName != _nullBanner.Name)
            {
                await _appDealsSettings.SetShouldShowDealsRedDot(true);
                _productHubViewModel.ShowRedBubbleState();
            }
        }
    }
}
