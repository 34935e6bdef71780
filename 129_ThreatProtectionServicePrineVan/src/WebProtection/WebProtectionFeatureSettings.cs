/*
 * Options for the web-protection feature; ApplySettings reads only the two logging flags.
 */
namespace ThreatProtectionService.PrineVan.WebProtection;

public class WebProtectionFeatureSettings
{
    public bool DeveloperEventsEnabled { get; set; }
    public bool ExtendedErrorLoggingEnabled { get; set; }
    public bool WebMonitoringPerformanceMeasurementEnabled { get; set; }
}
