/*
 * Forwards PDP activities to developer analytics. Information and Debug activities are dropped
 * unless PdpInfoAnalyticsEnabled is on at that moment.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics;

internal class CertificateAnalytics : ICertificateAnalytics
{
    public CertificateAnalytics(IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<CertificateValidationFeatureConfig> validationOptions)
    {
        _developerAnalytics = developerAnalytics;
        _validationOptions = validationOptions;
    }

    public void Log(in PdpActivity activity)
    {
        switch (activity.LogLevel)
        {
            // The when guard covers both levels, so Warning, Error and any other level always
            // reach the default branch and are sent.
            case LogLevel.Information or LogLevel.Debug when !_validationOptions.CurrentValue.PdpInfoAnalyticsEnabled:
                return;
            default:
                _developerAnalytics.SendDeveloperAnalyticsEvent(activity.ToPayload());
                break;
        }
    }

    /// <summary>
    /// The explicit interface member routes to the public method, so both entry points filter the
    /// same way.
    /// </summary>
    void ICertificateAnalytics.Log(in PdpActivity activity)
    {
        Log(in activity);
    }

    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<CertificateValidationFeatureConfig> _validationOptions;
}
