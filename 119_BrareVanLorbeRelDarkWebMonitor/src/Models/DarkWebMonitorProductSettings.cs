/*
 * Binds the leaks and dashboard URLs from the Products:DarkWebMonitor configuration keys; both are
 * required, so object initializers must set them.
 */
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.DarkWebMonitor.Models;

public class DarkWebMonitorProductSettings
{
    [ConfigurationKeyName("Products:DarkWebMonitor:LeaksUrl")]
    public required string LeaksUrl { get; set; }

    [ConfigurationKeyName("Products:DarkWebMonitor:DashboardUrl")]
    public required string DashboardUrl { get; set; }
}
