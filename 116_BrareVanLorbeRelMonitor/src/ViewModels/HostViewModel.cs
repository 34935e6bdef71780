/*
 * Hosts the monitor dashboard screen and composes its child view models. On activation, on a
 * MonitorDataUpdated notification and on a login status change, UpdateUi runs on the dispatcher.
 * It first decides which sections are visible, then pushes the current summary into the children,
 * then refreshes the navigation icon and tooltip. While the screen is active, it listens for
 * monitor feature config changes so that toggling the digital footprint flag re-runs the
 * visibility step. A user status change for a logged-out user resets the monitor manager instead
 * of refreshing the UI.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.Analytics;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Monitor.Zone.ViewModels;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Models.Settings;
using IconState = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

internal class HostViewModel
    : Screen,
        IIconState,
        INotifyPropertyChanged,
        ITooltip,
        IOnUserChange,
        IOnUserStatusChange,
        IUiEventHandler<MonitorDataUpdated>,
        ITabClickAware
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _monitorFeatureConfig;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorAccessStatus _featureAccessStatus;
    private readonly IMonitorNavigationStatusResolver _navigationStatusResolver;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IUserBundleStateProvider _userBundleStateProvider;
    private readonly IDispatcher _dispatcher;

    /// <summary>
    /// Created in OnActivateAsync and disposed in OnDeactivateAsync, so config changes are only
    /// handled while the screen is active. It is null before the first activation.
    /// </summary>
    private IDisposable? _monitorFeatureConfigSubscription;
    /// <summary>
    /// Starts with the Off text until UpdateNavigationItem first runs.
    /// </summary>
    private string _tooltipText = MonitorTranslationKeys.MonitorNavigationTooltipOff.GetEnumValue();
    private bool _isAppDeprecated;
    private bool _isTransactionMonitoringVisible;
    private bool _isAssetsSectionVisible;
    private bool _isDigitalFootprintVisible;
    /// <summary>
    /// The last digital footprint flag seen; it lets HandleMonitorFeatureConfigChange ignore config
    /// changes that do not flip it.
    /// </summary>
    private bool _currentDigitalFootprintValue;

    public HostViewModel(
        MonitorPageHeadingViewModel pageHeading,
        DeprecatedViewModel deprecated,
        MonitorStatusBannerViewModel statusBanner,
        TransactionMonitoringViewModel transactionMonitoring,
        AssetsViewModel assets,
        DigitalFootprintViewModel digitalFootprint,
        MonitorZoneViewModel monitorZone,
        MonitorSettingsRowViewModel settingsRow,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
        IOptionsMonitor<MonitorFeatureConfig> monitorFeatureConfig,
        IMonitorManager monitorManager,
        IMonitorAccessStatus featureAccessStatus,
        IMonitorNavigationStatusResolver navigationStatusResolver,
        IBridaLiaAnalytics analytics,
        IUserBundleStateProvider userBundleStateProvider,
        IDispatcher dispatcher)
    {
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _monitorFeatureConfig = monitorFeatureConfig;
        _monitorManager = monitorManager;
        _featureAccessStatus = featureAccessStatus;
        _navigationStatusResolver = navigationStatusResolver;
        _analytics = analytics;
        _userBundleStateProvider = userBundleStateProvider;
        _dispatcher = dispatcher;
        PageHeadingViewModel = pageHeading;
        DeprecatedViewModel = deprecated;
        StatusBannerViewModel = statusBanner;
        TransactionMonitoringViewModel = transactionMonitoring;
        AssetsViewModel = assets;
        DigitalFootprintViewModel = digitalFootprint;
        MonitorZoneViewModel = monitorZone;
        SettingsRowViewModel = settingsRow;
        // The starting icon matches the Off mapping. UpdateNavigationItem later mutates this same
        // instance in place, because the property itself has no setter.
        Icon = new IconState.Icon
        {
            Active = IconTypes.IconLorberel,
            Inactive = IconTypes.IconLorberelOutline
        };

        // Seeded from config; UpdateSectionVisibility reads it again on every refresh.
        _isAppDeprecated = _lorbeRelFeatureConfig.CurrentValue.AppDeprecated;
    }

    public MonitorPageHeadingViewModel PageHeadingViewModel { get; }
    public DeprecatedViewModel DeprecatedViewModel { get; }
    public MonitorStatusBannerViewModel StatusBannerViewModel { get; }
    public TransactionMonitoringViewModel TransactionMonitoringViewModel { get; }
    public AssetsViewModel AssetsViewModel { get; }
    public DigitalFootprintViewModel DigitalFootprintViewModel { get; }
    public MonitorZoneViewModel MonitorZoneViewModel { get; }
    public MonitorSettingsRowViewModel SettingsRowViewModel { get; }
    public IconState.Icon Icon { get; }

    public string TooltipText
    {
        get => _tooltipText;
        private set
        {
            // An ordinal comparison, so only an exact text change raises a notification.
            if (string.Equals(_tooltipText, value, StringComparison.Ordinal))
            {
                return;
            }

            _tooltipText = value;
            NotifyOfPropertyChange(nameof(TooltipText));
        }
    }

    public bool IsAppDeprecated
    {
        get => _isAppDeprecated;
        private set
        {
            if (_isAppDeprecated == value)
            {
                return;
            }

            _isAppDeprecated = value;
            NotifyOfPropertyChange(nameof(IsAppDeprecated));
        }
    }

    public bool IsTransactionMonitoringVisible
    {
        get => _isTransactionMonitoringVisible;
        private set
        {
            if (_isTransactionMonitoringVisible == value)
            {
                return;
            }

            _isTransactionMonitoringVisible = value;
            NotifyOfPropertyChange(nameof(IsTransactionMonitoringVisible));
        }
    }

    public bool IsAssetsSectionVisible
    {
        get => _isAssetsSectionVisible;
        private set
        {
            if (_isAssetsSectionVisible == value)
            {
                return;
            }

            _isAssetsSectionVisible = value;
            NotifyOfPropertyChange(nameof(IsAssetsSectionVisible));
        }
    }

    public bool IsDigitalFootprintVisible
    {
        get => _isDigitalFootprintVisible;
        private set
        {
            if (_isDigitalFootprintVisible == value)
            {
                return;
            }

            _isDigitalFootprintVisible = value;
            NotifyOfPropertyChange(nameof(IsDigitalFootprintVisible));
        }
    }

    public Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
        => UpdateUi();

    /// <summary>
    /// A user switch is treated like a status change: a logged-in user gets a refresh, otherwise
    /// the monitor manager is reset.
    /// </summary>
    public Task OnUserChanged(User user, CancellationToken cancellationToken)
        => OnUserStatusChanged(user, cancellationToken);

    public Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
        => user.IsLoggedIn() ? UpdateUi() : _monitorManager.Reset();

    public Task OnTabClicked(CancellationToken ct)
    {
        // Logs the tab click with an empty first argument; the dashboard view itself is logged on
        // activation.
        _analytics.ButtonClicked(string.Empty, "monitor_screen");

        return Task.CompletedTask;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Seeded before any subscription exists, so the first config change is compared against
        // the value in effect at startup.
        _currentDigitalFootprintValue = _monitorFeatureConfig.CurrentValue.IsDigitalFootprintEnabled;
        // Caliburn's ConductWith makes the zone child activate, deactivate and close together with
        // this screen.
        MonitorZoneViewModel.ConductWith(this);

        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // A new subscription is made on each activation; the previous one was disposed on
        // deactivation, so handlers do not pile up.
        _monitorFeatureConfigSubscription = _monitorFeatureConfig.OnChange(HandleMonitorFeatureConfigChange);
        await base.OnActivateAsync(cancellationToken);
        // The refresh runs after base activation, and the screen-shown event is sent only once the
        // refresh has finished.
        await UpdateUi();
        _analytics.TabOrScreenShown(string.Empty, "monitor_dashboard");
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _monitorFeatureConfigSubscription?.Dispose();

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    private void HandleMonitorFeatureConfigChange(MonitorFeatureConfig fc)
    {
        // Other config changes are ignored. Only visibility is recomputed here, not the children's
        // content or the navigation item.
        if (fc.IsDigitalFootprintEnabled != _currentDigitalFootprintValue)
        {
            UpdateSectionVisibility(_monitorManager.CurrentData);
            _currentDigitalFootprintValue = fc.IsDigitalFootprintEnabled;
        }
    }

    /// <summary>
    /// All three steps run through the dispatcher, so bound properties change on the UI thread.
    /// Visibility is set before content, and a missing summary becomes MonitorSummary.Empty so the
    /// children never receive null.
    /// </summary>
    private Task UpdateUi() => _dispatcher.InvokeAsync(() =>
    {
        var monitorData = _monitorManager.CurrentData;

        UpdateSectionVisibility(monitorData);
        UpdateSectionContent(monitorData.Summary ?? MonitorSummary.Empty);
        UpdateNavigationItem();
    });

    private void UpdateSectionVisibility(MonitorData data)
    {
        // Counts as connected only when a summary exists and the last fetch did not fail.
        var isServiceConnected = data.Summary is not null &&
            data.FetchStatus != FetchStatus.Failed;

        // A failed fetch only hides content when the feature is available to the user.
        var showFetchFailure = _featureAccessStatus.IsFeatureAvailable &&
                               data.FetchStatus == FetchStatus.Failed;

        IsAppDeprecated = _lorbeRelFeatureConfig.CurrentValue.AppDeprecated;

        // Example: not deprecated, feature available and FetchStatus Failed gives showFetchFailure
        // true, which hides all three sections.
        var showNormalContent = !IsAppDeprecated &&
                                !showFetchFailure;

        // A non-pro user always sees this section under normal content. A pro user with a null
        // summary does not, while the assets section still shows.
        IsTransactionMonitoringVisible = showNormalContent &&
                                             (!_featureAccessStatus.IsProEnabledForUser || isServiceConnected);

        IsAssetsSectionVisible = showNormalContent;

        // Uses the same conditions as normal content plus the config flag, read through
        // CurrentValue rather than the cached value.
        IsDigitalFootprintVisible = !IsAppDeprecated &&
                                !showFetchFailure &&
                                _monitorFeatureConfig.CurrentValue.IsDigitalFootprintEnabled;
    }

    private void UpdateSectionContent(MonitorSummary summary)
    {
        // The heading takes the deprecation flag straight from config, not from IsAppDeprecated.
        PageHeadingViewModel.Update(_userBundleStateProvider.GetState(), _lorbeRelFeatureConfig.CurrentValue.AppDeprecated);
        TransactionMonitoringViewModel.Update(summary, _featureAccessStatus.IsProEnabledForUser);
        AssetsViewModel.Update(summary);
        DigitalFootprintViewModel.Update(summary);
    }

    private void UpdateNavigationItem()
    {
        // Off shows the logo, On shows the shield, and any other status shows the alert icon.
        var navigationStatus = _navigationStatusResolver.Resolve();
        (Icon.Active, Icon.Inactive) = navigationStatus switch
        {
            MonitorNavigationStatus.Off => (IconTypes.IconLorberel, IconTypes.IconLorberelOutline),
            MonitorNavigationStatus.On => (IconTypes.Shield24, IconTypes.Shield24Outline),
            _ => (IconTypes.Alert24, IconTypes.Alert24Outline)
        };
        // Any status not listed here, Off included, falls back to the Off tooltip.
        TooltipText = navigationStatus switch
        {
            MonitorNavigationStatus.On =>
                MonitorTranslationKeys.MonitorNavigationTooltipOn.GetEnumValue(),
            MonitorNavigationStatus.UnresolvedAlerts =>
                MonitorTranslationKeys.MonitorNavigationTooltipUnresolvedAlerts.GetEnumValue(),
            MonitorNavigationStatus.AssetPending =>
                MonitorTranslationKeys.MonitorNavigationTooltipAssetPending.GetEnumValue(),
            MonitorNavigationStatus.Error =>
                MonitorTranslationKeys.MonitorNavigationTooltipCouldntLoadData.GetEnumValue(),
            _ => MonitorTranslationKeys.MonitorNavigationTooltipOff.GetEnumValue()
        };
    }
}
