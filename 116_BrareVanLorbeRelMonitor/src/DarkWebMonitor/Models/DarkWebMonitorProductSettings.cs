/*
 * Holds two required URL strings, the leaks page and the dashboard page, each mapped to its own
 * key under the Products:DarkWebMonitor configuration section.
 */
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;

public class DarkWebMonitorProductSettings
{
    [ConfigurationKeyName("Products:DarkWebMonitor:LeaksUrl")]
    public required string LeaksUrl { get; set; }

    [ConfigurationKeyName("Products:DarkWebMonitor:DashboardUrl")]
    public required string DashboardUrl { get; set; }
}
