/*
 * Drives the dashboard's dedicated IP banner: whether it shows, whether it offers setup, and what
 * its buttons do. Activation, a user status change and a DedicatedIpUiUpdateRequested event all
 * recompute visibility the same way. That check uses the current user's subscription, service
 * access and assigned servers, plus the stored closed flag. Closing the banner hides it at once
 * and persists the flag. Both commands report an analytics click; one then opens the
 * authenticated, localized dedicated IP dashboard in the browser, and the other publishes a buy
 * event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal class DedicatedIpBannerViewModel : Screen,
    IAvailabilityState,
    IOnUserStatusChange,
    IActivateAware,
    IUiEventHandler<DedicatedIpUiUpdateRequested>
{
    private readonly ICurrentUser _user;
    private readonly IBrowser _browser;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly IDedicatedIpUpsellBannerSetting _bannerSetting;
    private readonly ILogger<DedicatedIpBannerViewModel> _logger;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBridaLiaUiEvents _events;

    public IAsyncRelayCommand OpenDashboardCommand { get; }

    public IAsyncRelayCommand OpenPurchasePageCommand { get; }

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

    /// <summary>
    /// True when at least one dedicated IP server is assigned to the user; together with service
    /// access it decides between the setup prompt and hiding the banner.
    /// </summary>
    private bool IsServerAssigned => _user.DedicatedIpServers.Length != 0;

    public DedicatedIpBannerViewModel(
        ICurrentUser user,
        ICommandFactory commandFactory,
        IOptionsMonitor<ProductSettings> remoteSettings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IEventFacade eventFacade,
        IBridaLiaUiEvents events,
        IDedicatedIpUpsellBannerSetting bannerSetting,
        ILogger<DedicatedIpBannerViewModel> logger)
    {
        _user = user;
        _remoteSettings = remoteSettings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _eventFacade = eventFacade;
        _events = events;
        _bannerSetting = bannerSetting;
        _logger = logger;

        OpenDashboardCommand = commandFactory.Create("OpenDashboardCommand", OpenDashboard);
        OpenPurchasePageCommand = commandFactory.Create("OpenPurchasePageCommand", OpenPurchasePage);
    }

    private bool _isServiceAvailable;

    public bool IsServiceAvailable
    {
        get => _isServiceAvailable;
        private set
        {
            _isServiceAvailable = value;
            NotifyOfPropertyChange(nameof(IsServiceAvailable));
        }
    }

    private bool _shouldShowSetUp;

    public bool ShouldShowSetUp
    {
        get => _shouldShowSetUp;
        private set
        {
            _shouldShowSetUp = value;
            NotifyOfPropertyChange(nameof(ShouldShowSetUp));
        }
    }

    public Task OnActivate(CancellationToken ct)
    {
        return UpdateVisibility();
    }

    public Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
    {
        return UpdateVisibility();
    }

    public Task Handle(DedicatedIpUiUpdateRequested notification, CancellationToken cancellationToken)
    {
        return UpdateVisibility();
    }

    private async Task OpenDashboard(CancellationToken cancellationToken)
    {
        _events.ItemClicked(
            AnalyticsConsts.HomeScreen,
            AnalyticsConsts.BannerDipChooseLocation,
            FendaTo.Core.Enums.UIItemType.Button,
            string.Empty);

        // CurrentValue is read on every click, so a settings change reaches the next click without
        // recreating the view model; the URL is authenticated first and localized second.
        var url = _remoteSettings.CurrentValue.LorbeRelDedicatedIpDasboardUrl;
        var authenticatedUrl =
            await _authenticatedUrlBuilder.Build(url);
        var localUrl = _localizedUrlProvider.Localize(authenticatedUrl);
        await _browser.Open(localUrl);
    }

    /// <summary>
    /// Being async void, this has no caller to receive errors, so failures are caught and logged as
    /// a warning; IsAvailable is cleared before the save, so the banner hides even if persisting
    /// the flag fails.
    /// </summary>
    public async void OnBannerClose()
    {
        try
        {
            IsAvailable = false;
            _events.ItemClicked(
                AnalyticsConsts.HomeScreen,
                AnalyticsConsts.BannerDipDismiss,
                FendaTo.Core.Enums.UIItemType.Button,
                string.Empty);

            await _bannerSetting.SetBannerClosed(true);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Exception was thrown on dedicated ip banner close");
        }
    }

    /// <summary>
    /// Once the VPN subscription is active: service and server both present hides the banner;
    /// service present without a server sets ShouldShowSetUp and shows it even after a close;
    /// service absent shows it only while the closed flag is unset. For example, a user with access
    /// but no server who dismissed the banner still sees it, now as the setup prompt.
    /// </summary>
    private async Task UpdateVisibility()
    {
        // Without an active VPN subscription the banner is hidden before any other state is
        // touched, so IsServiceAvailable and ShouldShowSetUp keep their previous values.
        if (!_user.IsVpnSubscriptionActive())
        {
            IsAvailable = false;
            return;
        }

        IsServiceAvailable = _user.ServiceIsAvailable(ServiceType.DedicatedIP);
        ShouldShowSetUp = IsServiceAvailable && !IsServerAssigned;

        // Read after ShouldShowSetUp is set, because the condition below lets the setup case
        // override a stored close.
        var isBannerClosed = await _bannerSetting.GetBannerClosed();

        if ((IsServiceAvailable && IsServerAssigned) ||
            (isBannerClosed && !ShouldShowSetUp))
        {
            IsAvailable = false;
            return;
        }

        IsAvailable = true;
    }

#pragma warning disable S1172 // Unused method parameters should be removed
    private Task OpenPurchasePage(CancellationToken cancellationToken)
#pragma warning restore S1172 // Unused method parameters should be removed
    {
        _events.ItemClicked(
            AnalyticsConsts.HomeScreen,
            AnalyticsConsts.BannerDipUpsell,
            FendaTo.Core.Enums.UIItemType.Button,
            string.Empty);
        // Fire-and-forget publish, so the method finishes synchronously and returns a completed
        // task.
        _eventFacade.PublishAndForget(new DedicatedIpBuyButtonClicked(), cancellationToken);
        return Task.CompletedTask;
    }
}
