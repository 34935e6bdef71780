/*
 * Backs the dashboard card shown when dark web monitoring is off. It exposes a command that
 * records an analytics click and opens the settings URL through the trust-pass launcher. On each
 * MonitorDataUpdated event it recomputes IsProVariant from the access status. Property-change
 * notifications fire only when the value actually flips. The settings URL is read from remote
 * configuration at click time, not at construction.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.Dashboard;

public class DisabledViewModel : Screen,
    IUiEventHandler<MonitorDataUpdated>
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly IMonitorAccessStatus _featureAccessStatus;

    private bool _isProVariant;

    public IAsyncRelayCommand NavigateToDarkWebMonitorCommand { get; }

    public bool IsProVariant
    {
        get => _isProVariant;
        private set
        {
            // Returning early when the value is unchanged avoids raising a property change on
            // every data update.
            if (_isProVariant == value)
            {
                return;
            }

            _isProVariant = value;
            NotifyOfPropertyChange();
        }
    }

    public DisabledViewModel(ICommandFactory commandFactory,
        IBridaLiaAnalytics bridaLiaAnalytics,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        IMonitorAccessStatus featureAccessStatus)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _remoteConfig = remoteConfig;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _featureAccessStatus = featureAccessStatus;

        // The factory wraps the private method as an async command under the name
        // NavigateToDarkWebMonitor.
        NavigateToDarkWebMonitorCommand = commandFactory.Create("NavigateToDarkWebMonitor", NavigateToDarkWebMonitor);
    }

    private Task NavigateToDarkWebMonitor(CancellationToken cancellationToken)
    {
        // The click is logged against dashboard_screen with dwm_manage, the same label the
        // no-leaks card uses.
        _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_manage");
        // Reading CurrentValue on each click means the launcher gets the latest remote URL, even
        // if the configuration changed after construction.
        _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);
        
        return Task.CompletedTask;
    }

    public Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        // Pro is shown when either flag holds. For example, an upgrade required but not enabled
        // gives true, and both false gives false.
        IsProVariant = _featureAccessStatus.IsProUpgradeRequired || _featureAccessStatus.IsProEnabledForUser;
        
        return Task.CompletedTask;
    }
}
