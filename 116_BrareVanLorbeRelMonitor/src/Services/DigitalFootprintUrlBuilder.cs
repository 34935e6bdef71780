/*
 * Picks the web address for the digital footprint page. When the feature is unavailable it returns
 * the remote no-subscription address. Otherwise it maps the report status to a lower-case word and
 * puts that word into the configured footprint address template. Both option sources are read
 * through CurrentValue on each call, so configuration changes take effect without rebuilding the
 * service.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class DigitalFootprintUrlBuilder : IDigitalFootprintUrlBuilder
{
    private const string StatePlaceholder = "{state}";

    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

    public DigitalFootprintUrlBuilder(
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        IOptionsMonitor<RemoteConfigDto> remoteConfig)
    {
        _featureConfig = featureConfig;
        _remoteConfig = remoteConfig;
    }

    public string Build(DigitalFootprintReportStatus reportStatus, bool isFeatureAvailable)
    {
        if (!isFeatureAvailable)
        {
            return _remoteConfig.CurrentValue.MonitorNoSubscriptionUrl;
        }

        var state = ToUrlState(reportStatus);
        if (state is null)
        {
            // Any status outside the four mapped ones gives null, so the caller gets null instead
            // of an address.
            return null;
        }

        // Every occurrence of the placeholder is replaced; e.g. a template ending in "?s={state}"
        // with status Outdated ends in "?s=outdated".
        return _featureConfig.CurrentValue.DigitalFootprintUrl.Replace(StatePlaceholder, state);
    }

    private static string? ToUrlState(DigitalFootprintReportStatus reportStatus) => reportStatus switch
    {
        DigitalFootprintReportStatus.Eligible => "eligible",
        DigitalFootprintReportStatus.Generated => "generated",
        DigitalFootprintReportStatus.Outdated => "outdated",
        DigitalFootprintReportStatus.Failed => "failed",
        _ => null
    };
}
