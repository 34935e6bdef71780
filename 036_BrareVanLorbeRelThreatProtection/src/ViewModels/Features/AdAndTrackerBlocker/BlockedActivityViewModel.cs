/*
 * Blocked-activity tab of the ad-and-tracker blocker. It fills the shared
 * DetectedAndBlockedActivity base with ad-and-tracker blocker calls to fetch, allow, remove and
 * clear referrers, adding analytics and user-journey logging around them. Detail popups are closed
 * when the referrer they show is removed or when the history is cleared. The tab name is read from
 * a translation key on each access and refreshed on language changes until Dispose unsubscribes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using Referrer = BrareVan.LorbeRel.ThreatProtection.UI.Models.Referrer;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.Common;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Notifications;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdAndTrackerBlocker
{
    public sealed class BlockedActivityViewModel
        : DetectedAndBlockedActivity, ITabItem, IDisposable
    {
        private readonly ILogger<BlockedActivityViewModel> _logger;
        private readonly ITranslationProvider _translationProvider;
        private bool _showIcon;
        private IconTypes _iconType;

        public string Name
        {
            // Name is not stored. Its setter only raises a notification when the value differs
            // from the current translation.
            get => TranslationKeys.ThreatProtectionNavigationBlockedActivity.GetValue();
            set
            {
                if (string.Equals(Name, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange();
            }
        }

        /// <inheritdoc />
        public bool ShowIcon
        {
            get => _showIcon;
            set
            {
                if (_showIcon == value)
                {
                    return;
                }

                _showIcon = value;
                NotifyOfPropertyChange();
            }
        }

        /// <inheritdoc />
        public IconTypes IconType
        {
            get => _iconType;
            set
            {
                if (_iconType == value)
                {
                    return;
                }

                _iconType = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The logger is handed to the base class and also kept here for the user-journey events
        /// that the overrides log.
        /// </summary>
        public BlockedActivityViewModel(
            IEventFacade eventFacade,
            IDispatcher dispatcher,
            ILogger<BlockedActivityViewModel> logger,
            IWebProtectionService webProtectionService,
            ITranslationProvider translationProvider,
            IPeriodicTaskFactory periodicTaskFactory,
            IThreatProtectionReferrersPopupsManager referrersPopupsManager)
            : base(eventFacade, dispatcher, logger, webProtectionService, periodicTaskFactory, referrersPopupsManager)
        {
            _logger = logger;
            _translationProvider = translationProvider;

            // No initial notification is raised; Name is still correct on first read because its
            // getter translates each time.
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }

        public override Task ClearStats()
        {
            // Sends analytics, logs the journey event and closes every detail popup before handing
            // over to the base class's clear.
            SendAnalytics("clear_stats", "ad_and_tracker_blocker_index");
            _logger.LogUserJourneyEvent("WebProtectionClearAllHistoryClicked");
            ReferrersPopupsManager.CloseAllReferrerDetailsPopups();
            return base.ClearStats();
        }

        public override async Task ShowDetails(Referrer referrer)
        {
            SendAnalytics("show_details_blocked", "ad_and_tracker_blocker_index");
            _logger.LogUserJourneyEvent("WebProtectionReferrerDetailsClicked");
            // The popup kind selects the ad-and-tracker blocker variant of the details popup, the
            // same kind the allowed-domains tab uses.
            await ReferrersPopupsManager.ShowReferrerDetailsPopup(
                referrer,
                ReferrerDetailsPopupKind.AdAndTrackerBlocker);
        }

        protected override Task<Referrer[]> GetReferrers()
        {
            // Both tabs read from the same ad-and-tracker blocker referrer source of the web
            // protection service.
            return WebProtectionService.GetAdAndTrackerBlockerReferrers();
        }

        protected override Task Unblock(int referrerId)
        {
            _logger.LogUserJourneyEvent("WebProtectionUnblockReferrerClicked");
            // Publishes its event directly as an Action item instead of going through
            // SendAnalytics, then allows the referrer through the ad-and-tracker blocker call.
            EventFacade.PublishAndForget(new AnalyticsEvent(
                UIAnalyticItemType.Action,
                "whitelist_domain",
                "ad_and_tracker_blocker_index"));

            return WebProtectionService.AllowAdAndTrackerBlockerReferrer(referrerId);
        }

        protected override Task Remove(int referrerId)
        {
            SendAnalytics("remove_from_history", "ad_and_tracker_blocker_index");
            _logger.LogUserJourneyEvent("WebProtectionRemoveReferrerClicked");
            // Only the popup for this one referrer is closed, because the other referrers stay in
            // the history.
            ReferrersPopupsManager.CloseReferrerDetailsPopup(referrerId);
            return WebProtectionService.RemoveAdAndTrackerBlockerReferrerFromHistory(referrerId);
        }

        /// <summary>
        /// Closes every popup and clears the ad-and-tracker blocker statistics. Unlike ClearStats,
        /// no analytics event is sent here.
        /// </summary>
        protected override Task ClearStatistics()
        {
            _logger.LogUserJourneyEvent("WebProtectionClearAllHistoryClicked");
            ReferrersPopupsManager.CloseAllReferrerDetailsPopups();
            return WebProtectionService.ClearAdAndTrackerBlockerStats();
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Name));
        }
    }
}
