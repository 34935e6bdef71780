/*
 * Drives the monitor dashboard screen and its navigation entry. On activation, on each
 * MonitorDataUpdated event and when a logged-in user changes or changes status, it reads the
 * manager's current data. From that data it decides which sections show, pushes the summary into
 * the child view models, and resolves the navigation icon and tooltip. A logout resets the monitor
 * manager instead. UpdateUi does all its work synchronously and returns a completed task, so every
 * refresh is finished when the handler returns.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.ViewModels;
using BrareVan.LorbeRel.Monitor.Zone.ViewModels;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using static BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums.DarkWebMonitorTranslationKeys;
using static BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels;

using System;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.UI.Localization.Extensions;

internal class HostViewModel : Screen,
    IIconState,
    ITooltip,
    IOnUserChange,
    IOnUserStatusChange,
    IUiEventHandler<MonitorDataUpdated>
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorAccessStatus _featureAccessStatus;
    private readonly IMonitorNavigationStatusResolver _navigationStatusResolver;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IUserBundleStateProvider _userBundleStateProvider;

    /// <summary>
    /// Sets the Off icon and tooltip and the deprecation flag from current config, so the
    /// navigation item has values before the first UpdateUi.
    /// </summary>
    public HostViewModel(
        MonitorPageHeadingViewModel pageHeading,
        DeprecatedViewModel deprecated,
        MonitorStatusBannerViewModel statusBanner,
        TransactionMonitoringViewModel transactionMonitoring,
        DwmAssetsViewModel dwmAssets,
        MonitorZoneViewModel monitorZone,
        MonitorSettingsRowViewModel settingsRow,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IMonitorManager monitorManager,
        IMonitorAccessStatus featureAccessStatus,
        IMonitorNavigationStatusResolver navigationStatusResolver,
        IBridaLiaAnalytics analytics,
        IUserBundleStateProvider userBundleStateProvider)
    {
        _featureConfig = featureConfig;
        _monitorManager = monitorManager;
        _featureAccessStatus = featureAccessStatus;
        _navigationStatusResolver = navigationStatusResolver;
        _analytics = analytics;
        _userBundleStateProvider = userBundleStateProvider;

        PageHeadingViewModel = pageHeading;
        DeprecatedViewModel = deprecated;
        StatusBannerViewModel = statusBanner;
        TransactionMonitoringViewModel = transactionMonitoring;
        DwmAssetsViewModel = dwmAssets;
        MonitorZoneViewModel = monitorZone;
        SettingsRowViewModel = settingsRow;

        Icon = new Icon
        {
            Active = IconActiveDefaultNone,
            Inactive = IconInactiveDefaultNone
        };
        _tooltipText = DarkWebMonitorTranslationKeys.MonitorNavigationTooltipOff.GetEnumValue();
        _isAppDeprecated = featureConfig.CurrentValue.AppDeprecated;
    }

    public MonitorPageHeadingViewModel PageHeadingViewModel { get; }
    public DeprecatedViewModel DeprecatedViewModel { get; }
    public MonitorStatusBannerViewModel StatusBannerViewModel { get; }
    public TransactionMonitoringViewModel TransactionMonitoringViewModel { get; }
    public DwmAssetsViewModel DwmAssetsViewModel { get; }
    public MonitorZoneViewModel MonitorZoneViewModel { get; }
    public MonitorSettingsRowViewModel SettingsRowViewModel { get; }
    public Icon Icon { get; }

    private string _tooltipText;
    public string TooltipText
    {
        get => _tooltipText;
        private set
        {
            // Setters here raise PropertyChanged only on a real change, so repeated refreshes with
            // unchanged data send no notifications.
            if (string.Equals(_tooltipText, value, StringComparison.Ordinal))
            {
                return;
            }

            _tooltipText = value;
            NotifyOfPropertyChange();
        }
    }

    private bool _isAppDeprecated;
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
            NotifyOfPropertyChange();
        }
    }

    private bool _isTransactionMonitoringVisible;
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
            NotifyOfPropertyChange();
        }
    }

    private bool _isDwmAssetsVisible;
    public bool IsDwmAssetsVisible
    {
        get => _isDwmAssetsVisible;
        private set
        {
            if (_isDwmAssetsVisible == value)
            {
                return;
            }

            _isDwmAssetsVisible = value;
            NotifyOfPropertyChange();
        }
    }

    public Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        return UpdateUi();
    }

    /// <summary>
    /// A user change is handled exactly like a status change: refresh when logged in, otherwise
    /// reset.
    /// </summary>
    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        return OnUserStatusChanged(user, cancellationToken);
    }

    public Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
    {
        if (user.IsLoggedIn())
        {
            return UpdateUi();
        }

        // This path does not call UpdateUi itself; the screen keeps its last state until another
        // refresh is triggered.
        return _monitorManager.Reset();
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Caliburn.Micro's ConductWith ties the zone view model's activation, deactivation and
        // closing to this screen; it is set up before base initialization runs.
        MonitorZoneViewModel.ConductWith(this);
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Refreshes after base activation so the sections and nav item match the latest data each
        // time the screen is shown; the analytics event is sent after the refresh.
        await UpdateUi();

        _analytics.TabOrScreenShown(string.Empty, "monitor_dashboard");
    }

    private Task UpdateUi()
    {
        var data = _monitorManager.CurrentData;

        UpdateSectionVisibility(data);
        // A null Summary is replaced by MonitorSummary.Empty, so the child view models always
        // receive a non-null summary.
        UpdateSectionContent(data.Summary ?? MonitorSummary.Empty);
        UpdateNavigationItem();

        return Task.CompletedTask;
    }

    private void UpdateSectionVisibility(MonitorData data)
    {
        // A summary left over from an earlier fetch counts as not ready once the latest fetch has
        // Failed.
        var summaryIsReady = data.Summary is not null &&
                             data.FetchStatus != FetchStatus.Failed;
        // The error state applies only when the feature is available, so a failed fetch for a user
        // without the feature does not hide the sections.
        var shouldShowDataLoadingErrorComponent = _featureAccessStatus.IsFeatureAvailable &&
                                                  data.FetchStatus == FetchStatus.Failed;
        // Read again on each refresh because the IOptionsMonitor value can change at runtime.
        IsAppDeprecated = _featureConfig.CurrentValue.AppDeprecated;
        var shouldShowRemainingSections = !IsAppDeprecated && !shouldShowDataLoadingErrorComponent;

        // Non-Pro users see the card even without a summary, while Pro users need a ready summary.
        // For example, a Pro user with a null summary is hidden, and a non-Pro user with a null
        // summary and no failure is shown, as long as the app is not deprecated.
        IsTransactionMonitoringVisible = shouldShowRemainingSections && (!_featureAccessStatus.IsProEnabledForUser || summaryIsReady);
        IsDwmAssetsVisible = shouldShowRemainingSections;
    }

    private void UpdateSectionContent(MonitorSummary summary)
    {
        // The heading takes the deprecation flag straight from config rather than from the
        // IsAppDeprecated property.
        PageHeadingViewModel.Update(
            _userBundleStateProvider.GetState(),
            _featureConfig.CurrentValue.AppDeprecated);
        TransactionMonitoringViewModel.Update(
            summary,
            _featureAccessStatus.IsProEnabledForUser);
        DwmAssetsViewModel.Update(summary);
    }

    private void UpdateNavigationItem()
    {
        // Off maps to the default-none icons and On to the selected icons; every other status,
        // including alerts, pending and error, gets the condition icons.
        var navigationStatus = _navigationStatusResolver.Resolve();

        (Icon.Active, Icon.Inactive) = navigationStatus switch
        {
            MonitorNavigationStatus.Off => (IconActiveDefaultNone, IconInactiveDefaultNone),
            MonitorNavigationStatus.On => (IconActiveNavigationMonitorSelected, IconInactiveNavigationMonitorSelected),
            _ => (IconActiveNavigationMonitorCondition, IconInactiveNavigationMonitorCondition)
        };

        // Any status not listed falls back to the Off tooltip text.
        TooltipText = navigationStatus switch
        {
            MonitorNavigationStatus.On => DarkWebMonitorTranslationKeys.MonitorNavigationTooltipOn.GetEnumValue(),
            MonitorNavigationStatus.UnresolvedAlerts => DarkWebMonitorTranslationKeys.MonitorNavigationTooltipUnresolvedAlerts.GetEnumValue(),
            MonitorNavigationStatus.AssetPending => DarkWebMonitorTranslationKeys.MonitorNavigationTooltipAssetPending.GetEnumValue(),
            MonitorNavigationStatus.Error => DarkWebMonitorTranslationKeys.MonitorNavigationTooltipCouldntLoadData.GetEnumValue(),
            _ => DarkWebMonitorTranslationKeys.MonitorNavigationTooltipOff.GetEnumValue()
        };
    }
}
