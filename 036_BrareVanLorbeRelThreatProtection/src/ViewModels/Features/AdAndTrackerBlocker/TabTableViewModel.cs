/*
 * Conducts the two tabs of the ad-and-tracker blocker page, blocked activity and allowed domains,
 * with one active at a time. Changing SelectedIndex starts an async tab switch. The switch sends a
 * tab-change analytics event, activates the matching tab, and either starts the blocked-activity
 * timer or stops it and refreshes the allowed domains. Initialization adds both tabs and selects
 * blocked activity by default, and the parent screen calls ParentWindowDisabled to stop the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.SystemHelpers;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdAndTrackerBlocker
{
    public class TabTableViewModel : Conductor<Screen>.Collection.OneActive
    {
        /// <summary>
        /// HandleTabChange compares against this constant, while other code uses Items.IndexOf. The
        /// two agree because OnInitializeAsync adds the blocked-activity tab first.
        /// </summary>
        private const int BlockedActivityTabIndex = 0;

        private readonly BlockedActivityViewModel _blockedActivityView;
        private readonly AllowedDomainsViewModel _allowedDomainsView;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<TabTableViewModel> _logger;
        private int _selectedIndex;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }

                _selectedIndex = value;
                // OnSelectedIndexChanged is async void, so the setter returns and notifies before
                // the tab switch has finished.
                OnSelectedIndexChanged();
                NotifyOfPropertyChange();
            }
        }

        public TabTableViewModel(
            BlockedActivityViewModel blockedActivity,
            AllowedDomainsViewModel allowedDomainsView,
            IEventFacade eventFacade,
            ILogger<TabTableViewModel> logger)
        {
            _blockedActivityView = blockedActivity;
            _allowedDomainsView = allowedDomainsView;
            _eventFacade = eventFacade;
            _logger = logger;

            // ConductWith ties each tab's lifecycle to this conductor, so the tabs are deactivated
            // and closed along with it.
            _blockedActivityView.ConductWith(this);
            _allowedDomainsView.ConductWith(this);
        }

        protected override async Task OnInitializeAsync(
            CancellationToken cancellationToken)
        {
            Items.AddRange(new Screen[] { _blockedActivityView, _allowedDomainsView });
            await SetDefaultTabSelectedIndex();
            await base.OnInitializeAsync(cancellationToken);
        }

        public void HandleUJEvents()
        {
            // Logs which tab was clicked only when IsUiClick reports a UI click; in every other
            // case nothing is logged.
            if (!UserInteractionChecker.IsUiClick(nameof(SetDefaultTabSelectedIndex)))
            {
                return;
            }

            if (Items.IndexOf(_blockedActivityView) == SelectedIndex)
            {
                _logger.LogUserJourneyEvent("BlockedActivityReferrersTabClicked");
            }
            else if (Items.IndexOf(_allowedDomainsView) == SelectedIndex)
            {
                _logger.LogUserJourneyEvent("AllowedDomainsReferrersTabClicked");
            }
        }

        public void ParentWindowDisabled()
        {
            // Only the blocked-activity tab has a timer to stop; the allowed-domains tab is left
            // as it is.
            _blockedActivityView.StopTimer();
        }

        public async Task SetDefaultTabSelectedIndex()
        {
            // On first initialization _selectedIndex is already 0 and IndexOf returns 0, so the
            // setter returns early and HandleTabChange does not run. The activation and timer
            // start below are then the only ones.
            SelectedIndex = Items.IndexOf(_blockedActivityView);
            await ActivateItemAsync(_blockedActivityView);
            _blockedActivityView.StartTimer();
            // Raised explicitly because the setter skips its notification when the index already
            // equals the default.
            NotifyOfPropertyChange(nameof(SelectedIndex));
        }

        private async Task HandleTabChange()
        {
            // Any index other than 0 is treated as the allowed-domains tab.
            if (SelectedIndex == BlockedActivityTabIndex)
            {
                SendAnalytics("blocked_activity_tab");
                await ActivateItemAsync(_blockedActivityView);
                _blockedActivityView.StartTimer();
            }
            else
            {
                SendAnalytics("allowed_domains_tab");
                // The timer is stopped before switching, so the blocked-activity list is not
                // refreshed while the other tab is shown.
                _blockedActivityView.StopTimer();
                await ActivateItemAsync(_allowedDomainsView);
                await _allowedDomainsView.UpdateWebsitesAsync();
            }
        }

        private async void OnSelectedIndexChanged()
        {
            try
            {
                await HandleTabChange();
            }
            catch (Exception ex)
            {
                // Caught here because exceptions from an async void method cannot reach any
                // awaiting caller. Only the exception message is logged.
                _logger.LogError(ex.Message);
            }
        }

        private void SendAnalytics(string itemName)
        {
            _eventFacade.PublishAndForget(new AnalyticsEvent(
                UIAnalyticItemType.ChangeTab,
                itemName,
                "ad_and_tracker_blocker_index"));
        }
    }
}
