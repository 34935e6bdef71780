using BrareVan.Infrastructure.Settings.Options.Localized;

namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// Bound from the "Monitor" configuration section; nested card URL sets default to empty instances,
/// never null.
/// </summary>
public class MonitorSettings
{
    /// <summary>
    /// Must match the section name used by BindOptions when the feature is registered.
    /// </summary>
    public const string SectionName = "Monitor";

    public LocalizedString VisitSupportCenterUrl { get; set; } = new();

    /// <summary>
    /// URL set used by the dashboard card.
    /// </summary>
    public MonitorCardUrls HomeDashboardCard { get; set; } = new();

    /// <summary>
    /// URL set used by the product hub card.
    /// </summary>
    public MonitorCardUrls ProductHubCard { get; set; } = new();
}
