/*
 * Drives the dark web monitor's enabled screen. It conducts one of two child screens, leaks or no
 * leaks, and keeps a bindable list of per-asset status rows plus the accessibility strings that
 * summarise them. The UI is refreshed from the manager's current summary when the screen
 * activates, and from the summary carried by each DarkWebMonitorStateUpdated notification. Both
 * refreshes go through the same ordered pipeline: pro flag, transaction monitoring, asset list
 * shape, asset texts, then child screen. Two commands open remote-config URLs through the
 * trust-pass launcher and raise busy flags while they wait.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

/// <summary>
/// Receives state-updated notifications as a UI event handler, so the asset rows and child screen
/// follow monitor state changes while this screen is alive.
/// </summary>
internal class EnabledViewModel :
    Conductor<Screen>.Collection.OneActive,
    IUiEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly LeaksViewModel _leaksViewModel;
    private readonly NoLeaksViewModel _noLeaksViewModel;
    private readonly ILogger<EnabledViewModel> _logger;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IDarkWebMonitorAccessStatus _darkWebMonitorAccessStatus;

    // The currently active text provider based on feature access level.
    private IAssetTextProvider _currentTextProvider;

    //Feature monitoring
    private readonly NonProAssetTextProvider _basicTextProvider = new();
    /// <summary>
    /// Both providers are created once and reused; UpdateAssetStatusUi picks the pro or basic one
    /// on every refresh according to the current access level.
    /// </summary>
    private readonly ProAssetTextProvider _proTextProvider = new();

    public TransactionMonitoringViewModel TransactionMonitoring { get; }

    /// <summary>
    /// Rows keep insertion order. Email is added first on the first refresh; pro-only rows are
    /// appended when the user is pro and removed again when not. EnsureAssetExists never adds a
    /// second row of the same type.
    /// </summary>
    public ObservableCollection<AssetStatusItem> AssetStatuses { get; } = [];

    private bool _isSettingsButtonBusy;
    private bool _isAssetManagementButtonBusy;
    private bool _isProVariant;

    private string _actionNeededAltText;
    private bool _isUserActionNeeded;

    // Fully-formatted accessibility string combining each asset's title + status(es).
    private string _assetStatusAltText;
    /// <summary>
    /// The initial value matches the no-action-needed id that UpdateAssetStatusUi assigns, so the
    /// id is stable before the first refresh.
    /// </summary>
    private string _assetManagementIconAutomationId = "DarkWebMonitorAssetManagementIcon";

    public EnabledViewModel(
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        LeaksViewModel leaksViewModel,
        NoLeaksViewModel noLeaksViewModel,
        ILogger<EnabledViewModel> logger,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IDarkWebMonitorManager darkWebMonitorManager,
        IBridaLiaAnalytics analytics,
        ICommandFactory commandFactory,
        IDarkWebMonitorAccessStatus darkWebMonitorAccessStatus,
        TransactionMonitoringViewModel transactionMonitoring)
    {
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _leaksViewModel = leaksViewModel;
        _noLeaksViewModel = noLeaksViewModel;
        _logger = logger;
        _remoteConfig = remoteConfig;
        _darkWebMonitorManager = darkWebMonitorManager;
        _analytics = analytics;
        _darkWebMonitorAccessStatus = darkWebMonitorAccessStatus;
        TransactionMonitoring = transactionMonitoring;

        // The command factory receives a name for each handler; the handlers accept a cancellation
        // token, as their signatures require.
        GoToSettingsCommand = commandFactory.Create("OnGoToSettingsClicked", OnGoToSettingsClicked);
        GoToAssetManagementCommand = commandFactory.Create("OnGoToAssetManagementClicked", OnGoToAssetManagementClicked);
    }

    public ICommand GoToSettingsCommand { get; }
    public ICommand GoToAssetManagementCommand { get; }

    /// <summary>
    /// True only while the settings URL launch is being awaited, so the view can show progress;
    /// notifications fire only on real changes.
    /// </summary>
    public bool IsSettingsButtonBusy
    {
        get => _isSettingsButtonBusy;
        private set
        {
            if (_isSettingsButtonBusy == value)
            {
                return;
            }

            _isSettingsButtonBusy = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsAssetManagementButtonBusy
    {
        get => _isAssetManagementButtonBusy;
        private set
        {
            if (_isAssetManagementButtonBusy == value)
            {
                return;
            }

            _isAssetManagementButtonBusy = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsProVariant
    {
        get => _isProVariant;
        private set
        {
            if (_isProVariant == value)
            {
                return;
            }

            _isProVariant = value;
            NotifyOfPropertyChange();
        }
    }

    public string ActionNeededAltText
    {
        get => _actionNeededAltText;
        private set
        {
            // Ordinal comparison treats two nulls as equal, so setting null again raises no change
            // notification.
            if (string.Equals(_actionNeededAltText, value, StringComparison.Ordinal))
            {
                return;
            }
            _actionNeededAltText = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsUserActionNeeded
    {
        get => _isUserActionNeeded;
        private set
        {
            if (_isUserActionNeeded == value)
            {
                return;
            }
            _isUserActionNeeded = value;
            NotifyOfPropertyChange();
        }
    }

    public string AssetStatusAltText
    {
        get => _assetStatusAltText;
        private set
        {
            if (string.Equals(_assetStatusAltText, value, StringComparison.Ordinal))
            {
                return;
            }
            _assetStatusAltText = value;
            NotifyOfPropertyChange();
        }
    }

    public string AssetManagementIconAutomationId
    {
        get => _assetManagementIconAutomationId;
        private set
        {
            if (string.Equals(_assetManagementIconAutomationId, value, StringComparison.Ordinal))
            {
                return;
            }
            _assetManagementIconAutomationId = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// A missing summary is replaced by DarkWebMonitorSummary.Empty, so the update pipeline never
    /// receives null; the source tells each asset row that leak counts changed.
    /// </summary>
    public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken) =>
        await UpdateUi(notification.NewState.Summary ?? DarkWebMonitorSummary.Empty, LeaksUpdateEventSource.OnLeakCountChanged, cancellationToken);

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The summary is read before base activation, then the UI is refreshed with the OnActivate
        // source so rows can tell an initial load from a live change.
        var summary = _darkWebMonitorManager.CurrentState.Summary ?? DarkWebMonitorSummary.Empty;
        await base.OnActivateAsync(cancellationToken);
        await UpdateUi(summary, LeaksUpdateEventSource.OnActivate, cancellationToken);
    }

    private async Task UpdateUi(DarkWebMonitorSummary summary, LeaksUpdateEventSource eventSource, CancellationToken cancellationToken)
    {
        // The pro flag is set first because every later step reads it: asset set, text provider
        // and the effective alerts count.
        IsProVariant = _darkWebMonitorAccessStatus.IsProEnabledForUser;
        TransactionMonitoring.Update(summary);
        EnsureAssetsForAccessLevel(IsProVariant);
        UpdateAssetStatusUi(IsProVariant, summary, eventSource);
        await UpdateBreachesScreen(summary, cancellationToken);
    }

    private async Task UpdateBreachesScreen(DarkWebMonitorSummary summary, CancellationToken ct)
    {
        // Leaks are shown when either count is positive. For example, 0 unresolved breaches with 2
        // effective transaction alerts gives hasLeaks true, so the leaks screen is activated.
        var effectiveAlertsCount = summary.GetEffectiveTransactionAlertsCount(IsProVariant);

        var hasLeaks = summary.TotalUnresolvedBreaches > 0 || effectiveAlertsCount > 0;

        _logger.LogDebug(
            "Dark Web Monitor breaches count changed. New unresolved breaches total: {count}, bank account alerts: {alerts}",
            summary.TotalUnresolvedBreaches,
            effectiveAlertsCount);

        // The one-active conductor swaps the displayed child to whichever screen matches the
        // current counts.
        await this.ActivateItemAsync(hasLeaks ? _leaksViewModel : _noLeaksViewModel, ct);
    }

    /// <summary>
    /// Calling this repeatedly is harmless. With isPro false, each pro-only type loses at most its
    /// one existing row. With isPro true, missing pro rows are added after any existing rows.
    /// </summary>
    private void EnsureAssetsForAccessLevel(bool isPro)
    {
        // Email is always present for all users.
        EnsureAssetExists(AssetType.Email);

        // Only show pro assets when the user has pro access level.
        foreach (var proAsset in AssetTypeGroups.ProOnly)
        {
            if (isPro)
            {
                EnsureAssetExists(proAsset);
            }
            else
            {
                // If user is not pro, remove any pro assets that may have been added previously (e.g. if access level changed or if we have stale cached AssetStatuses).
                var existing = AssetStatuses.FirstOrDefault(a => a.AssetType == proAsset);
                if (existing is not null)
                {
                    AssetStatuses.Remove(existing);
                }
            }
        }
    }

    private void EnsureAssetExists(AssetType assetType)
    {
        // On an empty list All returns true, so the very first call adds the row.
        if (AssetStatuses.All(a => a.AssetType != assetType))
        {
            AssetStatuses.Add(new AssetStatusItem(assetType));
        }
    }

    /// <summary>
    /// Recomputes every row's text from the summary, then derives the action-needed flag, alt text,
    /// automation id and a combined alt text. In that text, each row's title, verified status and
    /// pending status are joined by spaces and trimmed, and rows are joined with ". ". For example,
    /// "Email 2 verified" and "Phone" become "Email 2 verified. Phone".
    /// </summary>
    private void UpdateAssetStatusUi(bool isPro, DarkWebMonitorSummary summary, LeaksUpdateEventSource source)
    {
        _currentTextProvider = isPro ? _proTextProvider : _basicTextProvider;

        foreach (var asset in AssetStatuses)
        {
            // Each row receives the counts for its own asset type taken from the summary, together
            // with the chosen text provider, the logger and the update source.
            asset.Update(asset.AssetType.ToAssetCounts(summary), _currentTextProvider, _logger, source);
        }

        // Any row with pending items turns on the action-needed state; the automation id and
        // action-needed alt text below are both derived from this flag.
        IsUserActionNeeded = AssetStatuses.Any(a => a.PendingCount > 0);

        // Populate the action-needed alt text from the (possibly null) text provider.
        ActionNeededAltText = _currentTextProvider?.GetActionNeededAltText(IsUserActionNeeded);

        // Update the automation id based on whether any asset has pending emails.
        AssetManagementIconAutomationId = IsUserActionNeeded
            ? "DarkWebMonitorAssetManagementEmailsPendingIcon"
            : "DarkWebMonitorAssetManagementIcon";

        // Combine all assets into a single accessibility string once per update.
        AssetStatusAltText = string.Join(
            ". ",
            AssetStatuses.Select(
                a => string.Join(" ", a.AssetTitle, a.VerifiedStatus, a.PendingStatus)
                    .Trim()));
    }

    /// <summary>
    /// The busy flag is raised before logging, analytics and launch, and the finally block clears
    /// it even if the launcher throws. The URL is read from the remote config's current value at
    /// click time, so config changes apply without rebuilding the view model.
    /// </summary>
    private async Task OnGoToSettingsClicked(CancellationToken cancellationToken)
    {
        IsSettingsButtonBusy = true;
        try
        {
            _logger.LogUserJourneyEvent("DarkWebMonitorSettingsButtonClicked");
            _analytics.ButtonClicked("DWM_homeScreen", "go_to_settings");
            await _urlWithTrustPassLauncher
                .OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);
        }
        finally
        {
            IsSettingsButtonBusy = false;
        }
    }

    /// <summary>
    /// Mirrors the settings handler but opens the asset management URL, guards its own busy flag,
    /// and reports the manage_email analytics action.
    /// </summary>
    private async Task OnGoToAssetManagementClicked(CancellationToken token)
    {
        IsAssetManagementButtonBusy = true;
        try
        {
            _logger.LogUserJourneyEvent("DarkWebMonitorAssetManagementButtonClicked");
            _analytics.ButtonClicked("DWM_homeScreen", "manage_email");
            await _urlWithTrustPassLauncher
                .OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorAssetManagementUrl);
        }
        finally
        {
            IsAssetManagementButtonBusy = false;
        }
    }
}
