/*
 * Backs the dashboard card shown when dark web monitoring is on, conducting one of two child
 * screens. On each MonitorDataUpdated event it refreshes IsProVariant from the access status. It
 * then activates the leaks-found screen when unresolved breaches exist, and otherwise the no-leaks
 * screen.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Data;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.Dashboard;

public class EnabledViewModel : Conductor<Screen>.Collection.OneActive, IUiEventHandler<MonitorDataUpdated>
{
    private bool _isProVariant;

    private readonly LeaksFoundViewModel _leaksFoundViewModel;
    private readonly NoLeaksFoundViewModel _noLeaksFoundViewModel;
    private readonly IMonitorAccessStatus _monitorAccessStatus;

    public bool IsProVariant
    {
        get => _isProVariant;
        private set
        {
            // Skipping an equal value avoids redundant property-change notifications on every
            // update.
            if(_isProVariant == value)
            {
                return;
            }

            _isProVariant = value;
            NotifyOfPropertyChange();
        }
    }

    public EnabledViewModel(LeaksFoundViewModel leaksFoundViewModel,
        NoLeaksFoundViewModel noLeaksFoundViewModel,
        IMonitorAccessStatus monitorAccessStatus)
    {
        _leaksFoundViewModel = leaksFoundViewModel;
        _noLeaksFoundViewModel = noLeaksFoundViewModel;
        _monitorAccessStatus = monitorAccessStatus;
    }

    public async Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        IsProVariant = _monitorAccessStatus.IsProEnabledForUser;
        
        // A null Summary makes the comparison false, so missing data shows the no-leaks screen. A
        // total of 3 shows leaks found, and 0 shows no leaks.
        var viewModel = notification.NewData.Summary?.TotalUnresolvedBreaches > 0
            ? _leaksFoundViewModel as Screen
            : _noLeaksFoundViewModel;
            
        // Activating a child in a OneActive conductor deactivates whichever child was active
        // before.
        await ActivateItemAsync(viewModel, cancellationToken);
    }
}
