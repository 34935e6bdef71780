using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using LorbeRel.Infrastructure.Analytics;
using moose.bridalia;

namespace BrareVan.LorbeRel.Family.Analytics;

/// <summary>
/// Sets the analytics consent level to reject all while rejected, and back to the user's own
/// consent (all analytics or essential only) once the rejection is lifted.
/// </summary>
internal sealed class AnalyticsRejection : IAnalyticsRejection
{
    private readonly IBridaLiaLoggingInit _loggingInit;
    private readonly IDataConsentService _consent;

    public AnalyticsRejection(IBridaLiaLoggingInit loggingInit, IDataConsentService consent)
    {
        _loggingInit = loggingInit;
        _consent = consent;
    }

    public void RejectAll(bool reject) => _loggingInit.SetConsentLevel(
        reject ? UserConsent.RejectAll
        : _consent.Consent.AllowsAnalytics() ? UserConsent.NonEssential : UserConsent.Essential);
}
