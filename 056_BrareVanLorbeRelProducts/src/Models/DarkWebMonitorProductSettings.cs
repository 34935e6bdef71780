using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.Products.Models;

/// <summary>
/// Product-level Dark Web Monitor settings
/// </summary>
public class DarkWebMonitorProductSettings
{
    /// <summary>
    /// Base web URL for the Dark Web Monitor leaks page. Token query parameter is added at runtime
    /// (current logged-in user), followed by language.
    /// </summary>
    [ConfigurationKeyName("Products:DarkWebMonitor:LeaksUrl")]
    public required string LeaksUrl { get; set; }

    /// <summary>
    /// Dashboard URL used when there are no unresolved leaks
    /// Token and language are again added at runtime.
    /// </summary>
    [ConfigurationKeyName("Products:DarkWebMonitor:DashboardUrl")]
    public required string DashboardUrl { get; set; }
}
