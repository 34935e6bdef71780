/*
 * Allowed-domains tab of the ad-and-tracker blocker. It supplies the ad-and-tracker blocker's
 * referrer source and block call to the shared TrustedAndAllowedDomains base. Each user action
 * sends analytics and logs a user-journey event before delegating to that base. The tab name is
 * read from a translation key on each access and is refreshed through a language-change
 * subscription that Dispose removes. ShowIcon and IconType are plain notifying properties that
 * only raise a notification when the value actually changes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using Referrer = BrareVan.LorbeRel.ThreatProtection.UI.Models.Referrer;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.Common;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdAndTrackerBlocker
{
    public sealed class AllowedDomainsViewModel
        : TrustedAndAllowedDomains,
        ITabItem,
        IDisposable
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly ILogger<AllowedDomainsViewModel> _logger;
        private bool _showIcon;
        private IconTypes _iconType;

        public AllowedDomainsViewModel(
            ITranslationProvider translationProvider,
            IEventFacade eventFacade,
            IWebProtectionService webProtectionService,
            IThreatProtectionReferrersPopupsManager referrersPopupsManager,
            ILogger<AllowedDomainsViewModel> logger)
            : base(eventFacade, webProtectionService, referrersPopupsManager, logger)
        {
            _translationProvider = translationProvider;
            _logger = logger;

            // No initial notification is raised here. Name is still correct on first read because
            // its getter translates on every access.
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        public string Name
        {
            // Name is not stored. Setting it only raises a change notification when the value
            // differs from the current translation.
            get => TranslationKeys.ThreatProtectionNavigationAllowedDomains.GetValue();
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

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }

        public async Task ResumeBlockingAll()
        {
            // The analytics event is sent before the base class's resume-and-untrust logic runs,
            // so it is recorded even if that call fails.
            SendAnalytics("resume_blocking_all", "ad_and_tracker_blocker_index");
            await ResumeBlockingAndUntrust();
        }

        public override async Task ShowDetails(Referrer referrer)
        {
            SendAnalytics("show_details_allowed", "ad_and_tracker_blocker_index");
            _logger.LogUserJourneyEvent("WebProtectionReferrerDetailsClicked");
            // The popup kind passed here selects the ad-and-tracker blocker variant of the
            // referrer details popup.
            await ReferrersPopupsManager.ShowReferrerDetailsPopup(
                referrer,
                ReferrerDetailsPopupKind.AdAndTrackerBlocker);
        }

        public override Task BlockAll()
        {
            SendAnalytics("block_all_domains", "ad_and_tracker_blocker_index");
            _logger.LogUserJourneyEvent("WebProtectionClearBlockedAttemptsClicked");
            // Every open detail popup is closed before the base class blocks all domains.
            ReferrersPopupsManager.CloseAllReferrerDetailsPopups();
            return base.BlockAll();
        }

        public override Task BlockSingle(int referrerId)
        {
            SendAnalytics("block_this_domain", "ad_and_tracker_blocker_index");
            _logger.LogUserJourneyEvent("WebProtectionBlockReferrerClicked");
            // Unlike BlockAll, no popup is closed here; only analytics and the journey event come
            // before the base call.
            return base.BlockSingle(referrerId);
        }

        protected override Task<Referrer[]> GetReferrers()
        {
            // Supplies this tab's referrer list from the ad-and-tracker blocker source of the web
            // protection service.
            return WebProtectionService.GetAdAndTrackerBlockerReferrers();
        }

        protected override Task Block(int referrerId)
        {
            // Blocks one referrer by id through the ad-and-tracker blocker call of the web
            // protection service.
            return WebProtectionService.BlockAdAndTrackerBlockerReferrer(referrerId);
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Name));
        }
    }
}
