/*
 * Conductor for the enabled dashboard that shows one of two child screens, leaks found or no leaks
 * found. On each state update it sets IsProVariant from the user's dark web monitor subscription
 * and activates the child that matches the summary's unresolved breach count. No child is
 * activated before the first update event.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.Dashboard
{
    public class EnabledViewModel : Conductor<Screen>.Collection.OneActive, IUiEventHandler<DarkWebMonitorStateUpdated>
    {
        private readonly LeaksFoundViewModel _leaksFoundViewModel;
        private readonly NoLeaksFoundViewModel _noLeaksFoundViewModel;
        private readonly IDarkWebMonitorAccessStatus _darkWebMonitorAccessStatus;
        private bool _isProVariant;

        public EnabledViewModel(
            LeaksFoundViewModel leaksFoundViewModel,
            NoLeaksFoundViewModel noLeaksFoundViewModel,
            IDarkWebMonitorAccessStatus darkWebMonitorAccessStatus)
        {
            _leaksFoundViewModel = leaksFoundViewModel;
            _noLeaksFoundViewModel = noLeaksFoundViewModel;
            _darkWebMonitorAccessStatus = darkWebMonitorAccessStatus;
        }

        public bool IsProVariant
        {
            get
            {
                return _isProVariant;
            }
            private set
            {
                if (_isProVariant == value)
                {
                    return;
                }

                _isProVariant = value;
                NotifyOfPropertyChange(nameof(IsProVariant));
            }
        }

        public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
        {
            IsProVariant = _darkWebMonitorAccessStatus.IsProEnabledForUser;
            // A null summary makes the comparison false and selects NoLeaksFound. For example, 2
            // breaches select LeaksFound and 0 selects NoLeaksFound. The cast gives both branches
            // the type Screen.
            var viewModel = notification.NewState.Summary?.TotalUnresolvedBreaches > 0
                ? (Screen)_leaksFoundViewModel
                : _noLeaksFoundViewModel;
            // With a OneActive conductor, activating one child deactivates the one shown before.
            await ActivateItemAsync(viewModel, cancellationToken);
        }
    }
}
