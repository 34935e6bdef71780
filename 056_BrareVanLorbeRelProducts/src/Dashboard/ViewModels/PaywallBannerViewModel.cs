/*
 * Controls the dashboard banner that offers a subscription to users without one. Initialization
 * and both user-change hooks rerun the same visibility check. That check acts only while a user is
 * logged in and shows the banner when the VPN subscription is inactive. Clicking opens the
 * configured paywall URL after it is authenticated and localized, and records an analytics click.
 */
using System.Threading.Tasks;
using System.Threading;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using BrareVan.UI.Commands;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal class PaywallBannerViewModel : Screen,
    IAvailabilityState,
    IOnUserChange,
    IOnUserStatusChange,
    IInitializeAware
{
    private readonly IBrowser _browser;
    private readonly ICurrentUser _currentUser;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBridaLiaUiEvents _events;

    public IAsyncRelayCommand OnClick { get; }

    private bool _isAvailable;

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    public PaywallBannerViewModel(
        IBrowser browser,
        ICurrentUser currentUser,
        IOptionsMonitor<ProductSettings> remoteSettings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        ICommandFactory commandFactory,
        IBridaLiaUiEvents events)
    {
        _browser = browser;
        _currentUser = currentUser;
        _remoteSettings = remoteSettings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _events = events;

        OnClick = commandFactory.Create("OnClick", OpenUCP);
    }

    public Task OnInitialize(CancellationToken ct)
    {
        CheckVisibility();
        return Task.CompletedTask;
    }

    /// <summary>
    /// User identity and user status changes lead to the same recheck; the user argument is not
    /// read, the current user is queried instead.
    /// </summary>
    public Task OnUserChanged(User? user, CancellationToken cancellationToken)
    {
        CheckVisibility();
        return Task.CompletedTask;
    }

    public Task OnUserStatusChanged(User? user, CancellationToken cancellationToken)
    {
        CheckVisibility();
        return Task.CompletedTask;
    }

#pragma warning disable S1172 // Unused method parameters should be removed
    /// <summary>
    /// The URL is built before the analytics event, so a failure in building or localizing it
    /// propagates before any click is recorded; the event is sent just before the browser opens.
    /// </summary>
    private async Task OpenUCP(CancellationToken token)
#pragma warning restore S1172 // Unused method parameters should be removed
    {
        // Read from CurrentValue on each click, so the latest settings apply.
        var url = _remoteSettings.CurrentValue.LorbeRelPaywallBannerUrl;
        var authenticatedUrl =
            await _authenticatedUrlBuilder.Build(url);
        var localUrl = _localizedUrlProvider.Localize(authenticatedUrl);

        _events.ItemClicked(
            "home_screen",
            "banner_get_subscription",
            FendaTo.Core.Enums.UIItemType.ServiceInfo,
            string.Empty);

        await _browser.Open(localUrl);
    }

    /// <summary>
    /// When logged out this returns without writing IsAvailable, so the banner keeps its last
    /// state, which is false before any logged-in check. Logged in with an active subscription
    /// gives false; logged in without one gives true.
    /// </summary>
    private void CheckVisibility()
    {
        if (!_currentUser.IsLoggedIn())
        {
            return;
        }

        IsAvailable = !_currentUser.IsVpnSubscriptionActive();
    }
}
