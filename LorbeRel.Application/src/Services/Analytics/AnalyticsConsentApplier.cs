using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using moose.bridalia;

namespace LorbeRel.Application.Services.Analytics;

/// <summary> The user's data consent as the analytics' consent level: beyond the essentials only when given. </summary>
public class AnalyticsConsentApplier : IAnalyticsConsentApplier
{
    private readonly IBridaLiaLoggingInit _analytics;

    public AnalyticsConsentApplier(IBridaLiaLoggingInit analytics)
    {
        _analytics = analytics;
    }

    public void ApplyConsent(DataConsent consent) =>
        _analytics.SetConsentLevel(consent is DataConsent.All or DataConsent.Analytics or DataConsent.Advertising or DataConsent.Consented
            or DataConsent.Full or DataConsent.SelectAll or DataConsent.OnlyAnalytics
            ? UserConsent.NonEssential
            : UserConsent.Essential);
}
