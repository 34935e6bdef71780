using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;

/// <summary>
/// Bundles all presentation values for a single asset-type card (
/// label, automation IDs) alongside the type itself, so adding a new asset type
/// only requires extending the AssetType enum and this factory - no
/// changes to the template.
/// </summary>
internal record DwmAssetCardMetadata
{
    /// <summary>
    /// Analytics key for the item.
    /// </summary>
    public required string AnalyticsItemValue { get; init; }
    
    /// <summary>
    /// Translation key for the card label.
    /// </summary>
    public required DarkWebMonitorTranslationKeys LabelKey { get; init; }

    /// <summary>
    /// Automation ID for the card element.
    /// </summary>
    public required string CardAutomationId { get; init; }

    /// <summary>
    ///  Automation ID for the count text element.
    /// </summary>
    public required string CountAutomationId { get; init; }

    /// <summary>
    /// Automation ID for the pending badge element.
    /// </summary>
    public required string PendingBadgeAutomationId { get; init; }

    /// <summary>
    /// Automation ID for the status indicator element.
    /// </summary>
    public required string StatusIndicatorAutomationId { get; init; }
}
