/*
 * Handles the report-a-problem link on the threat protection dashboard. One click logs a
 * user-journey event, sends an analytics event and asks for the threat protection feedback form.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Core.Models.Notifications;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels;

public class ThreatProtectionReportAProblemViewModel : Screen
{
    private const string CONTEXT_EVENT_NAME = "threat_protection_dashboard";

    private readonly IEventFacade _eventFacade;
    private readonly ILogger<ThreatProtectionReportAProblemViewModel> _logger;

    public ThreatProtectionReportAProblemViewModel(IEventFacade eventFacade, ILogger<ThreatProtectionReportAProblemViewModel> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task OpenFeedbackModal()
    {
        _logger.LogUserJourneyEvent("TPShowFeedbackClicked");

        // Analytics is sent without awaiting, so only the feedback modal request below is awaited
        // by the caller.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Link, "report_a_problem", CONTEXT_EVENT_NAME),
            CancellationToken.None);

        // Passes CancellationToken.None, so once clicked, the modal request cannot be cancelled
        // from here.
        await _eventFacade.PublishAsync(
            new ShowFeedbackModal(FeedbackFormTypes.Threatprotection),
            CancellationToken.None
        );
    }
}
