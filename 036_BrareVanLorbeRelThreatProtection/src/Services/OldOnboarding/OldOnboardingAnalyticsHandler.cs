/*
 * Records an analytics event whenever the old onboarding flow reports that Threat Protection could
 * not be saved; OldOnboardingFeatureEnabler publishes that event. The handler shows nothing itself
 * and completes synchronously.
 */
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using LorbeRel.Core.Models.InAppNotifications;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.OldOnboarding;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.OldOnboarding;

internal class OldOnboardingAnalyticsHandler : IEventHandler<ThreatProtectionSavingFailed>
{
    private readonly IThreatProtectionAnalytics _bridaLiaAnalytics;

    public OldOnboardingAnalyticsHandler(IThreatProtectionAnalytics bridaLiaAnalytics)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    public Task Handle(ThreatProtectionSavingFailed notification, CancellationToken cancellationToken)
    {
        // Logs the failure as a critical-alert notification under a fixed name; no notification is
        // actually created here.
        _bridaLiaAnalytics.NotificationShowed(PopupType.Criticalalert, "threat_protection_failed_notification");
        return Task.CompletedTask;
    }
}
