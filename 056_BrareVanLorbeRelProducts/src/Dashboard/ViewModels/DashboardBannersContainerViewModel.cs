/*
 * Caliburn.Micro conductor that shows exactly one of two banner view models on the dashboard,
 * picked each time it is activated. It reads ConnectionFeatureConfig through IOptionsMonitor, so a
 * changed setting takes effect on the next activation. It watches only the chosen child's
 * IsAvailable changes and mirrors that value into its own IsAvailable. The subscription is
 * attached on activation and detached on deactivation.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using LorbeRel.Service.Contracts.Models.Settings;
using IActivateAware = BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle.IActivateAware;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal class DashboardBannersContainerViewModel : Conductor<Screen>.Collection.OneActive,
                                                    IAvailabilityState, IActivateAware
{
    private readonly DedicatedIpBannerViewModel _dedicatedIpBannerViewModel;
    private readonly DashboardBannersViewModel _dashboardBannersViewModel;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;

    private bool _isAvailable;
    /// <summary>
    /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
    /// </summary>
    public bool IsAvailable
    {
        get => _isAvailable;
        set
        {
            _isAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAvailable)));
        }
    }

    public DashboardBannersContainerViewModel(DedicatedIpBannerViewModel dedicatedIpBannerViewModel,
                                              DashboardBannersViewModel dashboardBannersViewModel,
                                              IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
    {
        _dedicatedIpBannerViewModel = dedicatedIpBannerViewModel;
        _dashboardBannersViewModel = dashboardBannersViewModel;
        // Ties both children's lifecycle to this conductor, so each child follows this conductor's
        // activation and deactivation.
        _dedicatedIpBannerViewModel.ConductWith(this);
        _dashboardBannersViewModel.ConductWith(this);
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Forwards activation only to the current active item, and only when that item implements
    /// IActivateAware; otherwise it does nothing.
    /// </summary>
    public async Task OnActivate(CancellationToken ct)
    {
        if (ActiveItem is IActivateAware vm)
        {
            await vm.OnActivate(ct);
        }
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Both handlers are removed because which child was subscribed depended on the setting
        // read at activation time.
        PropertyChangedEventManager.RemoveHandler(_dashboardBannersViewModel, HandleIsAvailableChange, nameof(IsAvailable));
        PropertyChangedEventManager.RemoveHandler(_dedicatedIpBannerViewModel, HandleIsAvailableChange, nameof(IsAvailable));

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Removing first keeps repeated activation from stacking duplicate handlers.
        // PropertyChangedEventManager holds the handlers through weak events, so the children
        // don't keep this view model alive.
        PropertyChangedEventManager.RemoveHandler(_dashboardBannersViewModel, HandleIsAvailableChange, nameof(IsAvailable));
        PropertyChangedEventManager.RemoveHandler(_dedicatedIpBannerViewModel, HandleIsAvailableChange, nameof(IsAvailable));

        // When dedicated servers are enabled the general banners are shown; otherwise the
        // dedicated IP banner is shown.
        if (_featureConfig.CurrentValue.AreDedicatedServersEnabled)
        {
            await ActivateItemAsync(_dashboardBannersViewModel, cancellationToken);
            PropertyChangedEventManager.AddHandler(_dashboardBannersViewModel, HandleIsAvailableChange, nameof(IsAvailable));
        }
        else
        {
            await ActivateItemAsync(_dedicatedIpBannerViewModel, cancellationToken);
            PropertyChangedEventManager.AddHandler(_dedicatedIpBannerViewModel, HandleIsAvailableChange, nameof(IsAvailable));
        }

        await base.OnActivateAsync(cancellationToken);
    }

    private void HandleIsAvailableChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Nothing is copied when the active item does not implement IAvailabilityState.
        if (ActiveItem is IAvailabilityState availabilityState)
        {
            IsAvailable = availabilityState.IsAvailable;
        }
    }
}
