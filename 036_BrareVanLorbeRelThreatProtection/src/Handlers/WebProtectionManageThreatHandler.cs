/*
 * Opens the detail dialog for a web-protection threat. Show checks the category first. Vulnerable
 * apps hand the ThreatInfo to one injected scanner modal. Ads, trackers, malicious websites and
 * scams convert the threat into a Referrer and show a newly built modal view model through the
 * window manager. The threat's children become the referrer's blocked and allowed counts and its
 * detected URLs. Exceptions raised while mapping or showing are logged, not rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Handlers
{
    public class WebProtectionManageThreatHandler : IWebProtectionManageThreatHandler
    {
        private readonly ICommandFactory _commandFactory;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly ILogger<WebProtectionManageThreatHandler> _logger;
        private readonly VulnerabilityScannerModalViewModel _vulnerabilityScannerModal;
        private readonly IWindowManager _windowManager;

        public WebProtectionManageThreatHandler(
            ICommandFactory commandFactory,
            IEventFacade eventFacade,
            IThreatProtectionAnalytics analytics,
            ILogger<WebProtectionManageThreatHandler> logger,
            VulnerabilityScannerModalViewModel vulnerabilityScannerModal,
            IWindowManager windowManager
            )
        {
            _commandFactory = commandFactory;
            _eventFacade = eventFacade;
            _analytics = analytics;
            _logger = logger;
            _vulnerabilityScannerModal = vulnerabilityScannerModal;
            _windowManager = windowManager;
        }

        /// <summary>
        /// Accepts exactly the five categories that Show's switch has branches for. Any other
        /// category makes Show return early.
        /// </summary>
        public bool CanHandle(UnifiedThreatCategory category) => category
            is UnifiedThreatCategory.AdBlock
            or UnifiedThreatCategory.Tracker
            or UnifiedThreatCategory.Malware
            or UnifiedThreatCategory.ScamDetection
            or UnifiedThreatCategory.VulnerableApp;

        public async Task Show(ThreatInfo threat)
        {
            // Unsupported categories return without logging or showing anything.
            if (!CanHandle(threat.Category))
            {
                return;
            }

            try
            {
                switch (threat.Category)
                {
                    case UnifiedThreatCategory.AdBlock:
                        await ShowAdDetails(MapToReferrer(threat));
                        break;
                    case UnifiedThreatCategory.Tracker:
                        await ShowTrackerDetails(MapToReferrer(threat));
                        break;
                    case UnifiedThreatCategory.Malware:
                        await ShowMaliciousWebsiteDetails(MapToReferrer(threat));
                        break;
                    case UnifiedThreatCategory.ScamDetection:
                        await ShowScamDetails(MapToReferrer(threat));
                        break;
                    case UnifiedThreatCategory.VulnerableApp:
                        await ShowVulnerableAppDetails(threat);
                        break;
                }
            }
            catch (Exception ex)
            {
                // MapToReferrer runs inside the try, so conversion errors on OriginalId are logged
                // here along with dialog failures. Nothing propagates to the caller.
                _logger.LogErrorReport(ex, "Failed to show manage-threat dialog for threat {ThreatId} of category {Category}", threat.Id, threat.Category);
            }
        }

        /// <summary>
        /// The injected modal is one instance shared across calls, so each call overwrites its Info
        /// before showing it.
        /// </summary>
        private Task ShowVulnerableAppDetails(ThreatInfo threat)
        {
            _vulnerabilityScannerModal.Info = threat;
            _windowManager.ShowDialogAsync(_vulnerabilityScannerModal);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each call builds a new modal from the shared dependencies. The referrer is set before
        /// the dialog is shown.
        /// </summary>
        private async Task ShowAdDetails(Referrer referrer)
        {
            var modal = new AdsModalViewModel(_commandFactory, _eventFacade, _analytics);
            modal.SetReferrer(referrer);
            await _windowManager.ShowDialogAsync(modal);
        }

        private async Task ShowTrackerDetails(Referrer referrer)
        {
            var modal = new TrackerModalViewModel(_commandFactory, _eventFacade, _analytics);
            modal.SetReferrer(referrer);
            await _windowManager.ShowDialogAsync(modal);
        }

        private async Task ShowMaliciousWebsiteDetails(Referrer referrer)
        {
            var modal = new MaliciousWebsitesModalViewModel(_commandFactory, _eventFacade, _analytics);
            modal.SetReferrer(referrer);
            await _windowManager.ShowDialogAsync(modal);
        }

        private async Task ShowScamDetails(Referrer referrer)
        {
            // The scam modal receives the referrer through its constructor instead of SetReferrer.
            var modal = new ScamAndFraudAlertModalViewModel(_commandFactory, _eventFacade, _analytics, referrer);
            await _windowManager.ShowDialogAsync(modal);
        }

        private static DialogProperties BuildDialogProperties(object viewModel) => new()
        {
            YesButton = DialogButton.Empty,
            NoButton = DialogButton.Close,
            IsLarge = true,
            DialogType = DialogType.Modal,
            IsDraggingDisabled = true,
            UseDefaultScrolling = true,
            DataContext = viewModel
        };

        /// <summary>
        /// Convert.ToInt32 turns a null OriginalId into 0 and throws on a value it cannot convert.
        /// The parent counts as blocked when its status is FullBlocking or AlertsOn. Example: four
        /// children with statuses FullBlocking, AlertsOn, Allow and one other status give
        /// BlockedCount 2 and AllowedItemsCount 1. The fourth child is counted in neither, but all
        /// four appear in DetectedTrackers.
        /// </summary>
        private Referrer MapToReferrer(ThreatInfo threat) => new Referrer(_eventFacade)
        {
            Id = Convert.ToInt32(threat.OriginalId),
            Name = threat.Name,
            IsBlocked = threat.Status is ThreatStatus.FullBlocking or ThreatStatus.AlertsOn,
            BlockedCount = threat.Children.Count(x => x.Status is ThreatStatus.FullBlocking or ThreatStatus.AlertsOn),
            AllowedItemsCount = threat.Children.Count(x => x.Status is ThreatStatus.Allow or ThreatStatus.DoNothing),
            Timestamp = threat.DetectedAt,
            DetectedTrackers = threat.Children.Select(MapToDetectedUrl).ToList(),
        };

        /// <summary>
        /// The child's Name becomes the Url. IsAllowlisted uses the same Allow or DoNothing set as
        /// AllowedItemsCount.
        /// </summary>
        private static DetectedUrl MapToDetectedUrl(ThreatInfo threat) => new()
        {
            Id = Convert.ToInt32(threat.OriginalId),
            Url = threat.Name,
            ThreatCategory = MapCategoryToBlockable(threat.Category),
            IsAllowlisted = threat.Status is ThreatStatus.Allow or ThreatStatus.DoNothing,
            TimeStamp = threat.DetectedAt,
        };

        /// <summary>
        /// VulnerableApp, and any other category without an arm, maps to Unsupported.
        /// </summary>
        private static BlockableCategory MapCategoryToBlockable(UnifiedThreatCategory category) => category switch
        {
            UnifiedThreatCategory.ScamDetection => BlockableCategory.ScamDetection,
            UnifiedThreatCategory.Malware => BlockableCategory.Malware,
            UnifiedThreatCategory.AdBlock => BlockableCategory.Ads,
            UnifiedThreatCategory.Tracker => BlockableCategory.Tracker,
            _ => BlockableCategory.Unsupported
        };
    }
}
