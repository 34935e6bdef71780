/*
 * Gives the analytics interface one method per pinning event: pin response, fallback, successful
 * validation and no match. Each builds its activity with PdpActivityBuilder from the pins and the
 * request, then passes it to Log.
 */
using BrareVan.LorbeRel.Infrastructure.Pdp;
using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics;

internal static class CertificateAnalyticsExtensions
{
    public static void LogPinResponse(this ICertificateAnalytics analytics,
        DomainPins pins, in ValidationRequest request)
    {
        analytics.Log(PdpActivityBuilder.CreateResponseActivity(pins, in request));
    }

    public static void LogFallback(this ICertificateAnalytics analytics,
        DomainPins pins, in ValidationRequest request)
    {
        analytics.Log(PdpActivityBuilder.CreateFallbackActivity(pins, in request));
    }

    public static void LogValidated(this ICertificateAnalytics analytics,
        DomainPins pins, in ValidationRequest request)
    {
        analytics.Log(PdpActivityBuilder.CreateValidatedActivity(pins, in request));
    }

    public static void LogNoMatch(this ICertificateAnalytics analytics,
        DomainPins pins, in ValidationRequest request)
    {
        analytics.Log(PdpActivityBuilder.CreateNoMatchActivity(pins, in request));
    }
}
