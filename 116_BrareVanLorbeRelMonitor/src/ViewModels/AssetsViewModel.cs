/*
 * Drives a list of asset cards. It builds one card per asset type in fixed order (Email,
 * NationalId, CreditCard, Phone), pushes each summary to them with a per-card entitlement, and
 * relabels them when the language changes. Card clicks and the add button log a user-journey event
 * and an analytics click, then open a remote-config URL in the browser after passing it through
 * the TrustPass provider and localizing it. A locked card first tries the premium-features popup
 * and falls back to the no-subscription URL. While a URL is opening, a busy flag is raised on this
 * model and on every card.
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
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

internal class AssetsViewModel : PropertyChangedBase, IDisposable
{
    #region Fields

    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly ITranslationProvider _translationProvider;
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IMonitorAnalytics _analytics;
    private readonly IMonitorAccessStatus _accessStatus;
    private readonly ILogger<AssetsViewModel> _logger;
    private readonly IAboutPremiumFeaturesPresenter _premiumFeaturePopup;
    private bool _isOpeningAssetManagement;

    #endregion

    #region Construction

    public AssetsViewModel(
        ITrustPassUrlProvider trustPassUrlProvider,
        ILocalizedUrlProvider localizedUrlProvider,
        ITranslationProvider translationProvider,
        IBrowser browser,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IMonitorAnalytics analytics,
        IMonitorAccessStatus accessStatus,
        ILogger<AssetsViewModel> logger,
        ICommandFactory commandFactory,
        IAboutPremiumFeaturesPresenter premiumFeaturePopup)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _localizedUrlProvider = localizedUrlProvider;
        _translationProvider = translationProvider;
        _browser = browser;
        _remoteConfig = remoteConfig;
        _analytics = analytics;
        _accessStatus = accessStatus;
        _logger = logger;
        _premiumFeaturePopup = premiumFeaturePopup;

        Cards =
        [
            CreateCard(AssetType.Email, commandFactory),
            CreateCard(AssetType.NationalId, commandFactory),
            CreateCard(AssetType.CreditCard, commandFactory),
            CreateCard(AssetType.Phone, commandFactory),
        ];

        AddAssetsCommand = commandFactory.Create("OnAddAssetsClick", OnAddAssetsClick);

        // Paired with StopExecutingOnLanguageChanged in Dispose; if Dispose is never called, the
        // handler stays registered.
        _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
    }

    #endregion

    #region General properties

    public ObservableCollection<AssetCardViewModel> Cards { get; }
    public ICommand AddAssetsCommand { get; }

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
            NotifyOfPropertyChange();
        }
    }
    #endregion

    #region Public methods

    public void Update(MonitorSummary summary)
    {
        foreach (var card in Cards)
        {
            // Entitlement is computed per card because pro-only asset types need an extra check
            // beyond feature access.
            card.Update(summary, IsEntitled(card.AssetType));
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Every type needs the feature to be available; types in AssetTypeGroups.ProOnly also need
    /// IsProEnabledForUser. E.g. with the feature available but pro disabled, a ProOnly type is not
    /// entitled and any other type is.
    /// </summary>
    private bool IsEntitled(AssetType assetType) => _accessStatus.IsFeatureAvailable
        && (!AssetTypeGroups.ProOnly.Contains(assetType) || _accessStatus.IsProEnabledForUser);

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        foreach (var card in Cards)
        {
            card.RefreshLabel();
        }
    }

    /// <summary>
    /// The card itself is captured in the command lambda, so the click handler sees that card's
    /// state when clicked; the token argument is discarded.
    /// </summary>
    private AssetCardViewModel CreateCard(AssetType assetType, ICommandFactory commandFactory) => new(
        assetType,
        card => commandFactory.Create("OnCardClick", _ => OnCardClick(card))
    );

    /// <summary>
    /// Feature availability is checked at click time; both branches log the same analytics item
    /// name but use different journey events and URLs.
    /// </summary>
    private Task OnAddAssetsClick(CancellationToken ct)
        => _accessStatus.IsFeatureAvailable
            ? OpenTrackedUrl(
                "DwmAssetsAddClicked",
                "monitor_add_dwm_assets",
                _remoteConfig.CurrentValue.MonitorDarkWebAssetManagementUrl)
            : OpenTrackedUrl(
                "DwmAssetsAddLockedClicked",
                "monitor_add_dwm_assets",
                _remoteConfig.CurrentValue.MonitorNoSubscriptionUrl);

    private async Task OnCardClick(AssetCardViewModel card)
    {
        // Every state except Locked, including NotMonitored, opens asset management and tags the
        // click with the card's analytics value.
        if (card.State is not AssetCardState.Locked)
        {
            await OpenTrackedUrl(
                "DwmAssetCardClicked",
                "monitor_asset_card",
                _remoteConfig.CurrentValue.MonitorDarkWebAssetManagementUrl,
                card.Metadata.AnalyticsItemValue);
            return;
        }

        // The locked click is logged before the popup, so it is recorded whatever the popup does.
        TrackClick("DwmAssetCardLockedClicked", "monitor_asset_card_locked", card.Metadata.AnalyticsItemValue);

        // When TryShow returns false, the no-subscription page is opened instead.
        if (!await _premiumFeaturePopup.TryShow())
        {
            await OpenUrl(_remoteConfig.CurrentValue.MonitorNoSubscriptionUrl);
        }
    }

    private Task OpenTrackedUrl(string userJourneyEvent, string analyticsItemName, string url, string analyticsItemValue = null)
    {
        TrackClick(userJourneyEvent, analyticsItemName, analyticsItemValue);
        return OpenUrl(url);
    }

    private void TrackClick(string userJourneyEvent, string analyticsItemName, string analyticsItemValue = null)
    {
        _logger.LogUserJourneyEvent(userJourneyEvent);
        _analytics.DashboardButtonClicked(analyticsItemName, analyticsItemValue);
    }

    /// <summary>
    /// The URL goes through the TrustPass provider first, then is localized, then opened; the
    /// finally block clears the busy flags even when one of these steps throws.
    /// </summary>
    private async Task OpenUrl(string url)
    {
        SetOpeningAssetManagement(true);

        try
        {
            var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(url);
            var localizedUrl = _localizedUrlProvider.Localize(urlWithTrustPass);
            await _browser.Open(localizedUrl.ToString());
        }
        finally
        {
            SetOpeningAssetManagement(false);
        }
    }

    /// <summary>
    /// The flag is copied onto each card so card views can react without binding to this parent.
    /// </summary>
    private void SetOpeningAssetManagement(bool isOpening)
    {
        IsOpeningAssetManagement = isOpening;

        foreach (var card in Cards)
        {
            card.IsOpeningAssetManagement = isOpening;
        }
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
    }
    #endregion
}
