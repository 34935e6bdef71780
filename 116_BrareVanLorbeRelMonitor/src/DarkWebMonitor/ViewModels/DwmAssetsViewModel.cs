/*
 * Dashboard that holds four asset cards in a fixed order and pushes each monitor summary into them
 * with a per-card entitlement. Card clicks and the add-assets command share OpenTrackedUrl. That
 * method logs a journey event, records an analytics click, adds a trust pass to a remote-config
 * URL, localizes the result and opens it in the browser. While it runs, the opening flag is raised
 * on the dashboard and on every card. A language-change callback registered in the constructor
 * refreshes card labels and is removed again in Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels;

/// <summary>
/// Dashboard view model that renders the four dark web monitoring cards
/// with per-asset verified/pending counts.
/// </summary>
internal class DwmAssetsViewModel : PropertyChangedBase, IDisposable
{
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly ITranslationProvider _translationProvider;
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IMonitorAccessStatus _accessStatus;
    private readonly ILogger<DwmAssetsViewModel> _logger;

    public DwmAssetsViewModel(
        ITrustPassUrlProvider trustPassUrlProvider,
        ILocalizedUrlProvider localizedUrlProvider,
        ITranslationProvider translationProvider,
        IBrowser browser,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IBridaLiaAnalytics analytics,
        IMonitorAccessStatus accessStatus,
        ILogger<DwmAssetsViewModel> logger,
        ICommandFactory commandFactory)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _localizedUrlProvider = localizedUrlProvider;
        _translationProvider = translationProvider;
        _browser = browser;
        _remoteConfig = remoteConfig;
        _analytics = analytics;
        _accessStatus = accessStatus;
        _logger = logger;

        // The collection order is the order of the cards: Email, NationalId, CreditCard, Phone.
        Cards =
        [
            CreateCard(AssetType.Email, commandFactory),
            CreateCard(AssetType.NationalId, commandFactory),
            CreateCard(AssetType.CreditCard, commandFactory),
            CreateCard(AssetType.Phone, commandFactory),
        ];

        AddAssetsCommand = commandFactory.Create("OnAddAssetsClick", OnAddAssetsClick);

        // Paired with StopExecutingOnLanguageChanged in Dispose, which unregisters the same
        // handler method.
        _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
    }

    public ObservableCollection<DwmAssetCardViewModel> Cards { get; }

    public ICommand AddAssetsCommand { get; }

    private bool _isOpeningAssetManagement;
    public bool IsOpeningAssetManagement
    {
        get => _isOpeningAssetManagement;
        private set
        {
            if (_isOpeningAssetManagement == value)
            {
                return;
            }

            _isOpeningAssetManagement = value;
            NotifyOfPropertyChange(nameof(IsOpeningAssetManagement));
        }
    }

    public void Update(MonitorSummary summary)
    {
        // Entitlement is worked out for each card on each update, so a change in access status
        // takes effect on the next summary.
        foreach (DwmAssetCardViewModel card in Cards)
        {
            card.Update(summary, IsEntitled(card.AssetType));
        }
    }

    private bool IsEntitled(AssetType assetType)
    {
        // Entitled when the feature is available and the asset type is either not pro-only or pro
        // is enabled for the user. Example: feature available, pro off and a pro-only type gives
        // false, so that card shows Locked.
        return _accessStatus.IsFeatureAvailable
               && (!AssetTypeGroups.ProOnly.Contains(assetType) || _accessStatus.IsProEnabledForUser);
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        foreach (DwmAssetCardViewModel card in Cards)
        {
            card.RefreshLabel();
        }
    }

    private DwmAssetCardViewModel CreateCard(AssetType assetType, ICommandFactory commandFactory)
    {
        return new DwmAssetCardViewModel(
            assetType,
            card => commandFactory.Create("OnCardClick", _ => OnCardClick(card))
        );
    }

    private Task OnAddAssetsClick(CancellationToken ct)
    {
        // Without feature access the button leads to the no-subscription URL and logs a separate
        // journey event, while the analytics item name stays the same.
        return _accessStatus.IsFeatureAvailable
            ? OpenTrackedUrl(
                "DwmAssetsAddClicked",
                "monitor_add_dwm_assets",
                _remoteConfig.CurrentValue.MonitorDwmAssetManagementUrl)
            : OpenTrackedUrl(
                "DwmAssetsAddLockedClicked",
                "monitor_add_dwm_assets",
                _remoteConfig.CurrentValue.MonitorNoSubscriptionUrl);
    }

    private Task OnCardClick(DwmAssetCardViewModel card)
    {
        // Branches on the state set by the card's last Update; a locked card sends the user to the
        // no-subscription URL and other states go to asset management.
        return card.State == DwmAssetCardState.Locked
            ? OpenTrackedUrl(
                "DwmAssetCardLockedClicked",
                "monitor_asset_card_locked",
                _remoteConfig.CurrentValue.MonitorNoSubscriptionUrl,
                card.Metadata.AnalyticsItemValue)
            : OpenTrackedUrl(
                "DwmAssetCardClicked",
                "monitor_asset_card",
                _remoteConfig.CurrentValue.MonitorDwmAssetManagementUrl,
                card.Metadata.AnalyticsItemValue);
    }

    private async Task OpenTrackedUrl(
        string userJourneyEvent,
        string analyticsItemName,
        string url,
        string? analyticsItemValue = null)
    {
        // Raised before the first await. The finally block clears it even if getting the trust
        // pass or opening the browser throws; the exception still reaches the command.
        SetOpeningAssetManagement(true);

        try
        {
            _logger.LogUserJourneyEvent(userJourneyEvent);
            _analytics.ButtonClicked(
                "monitor_dashboard",
                analyticsItemName,
                analyticsItemValue);

            // The trust pass is added to the raw URL first, and the result is localized
            // afterwards.
            var trustedUri = await _trustPassUrlProvider.GetUrlWithTrustPass(url);
            var localizedUri = _localizedUrlProvider.Localize(trustedUri);
            await _browser.Open(localizedUri.ToString());
        }
        finally
        {
            SetOpeningAssetManagement(false);
        }
    }

    /// <summary>
    /// Each card gets the flag too, so card-level bindings can react while a URL is being opened.
    /// </summary>
    private void SetOpeningAssetManagement(bool isOpening)
    {
        IsOpeningAssetManagement = isOpening;

        foreach (DwmAssetCardViewModel card in Cards)
        {
            card.IsOpeningAssetManagement = isOpening;
        }
    }

    public void Dispose()
    {
        // Removes the language-change callback registered in the constructor.
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
    }
}
