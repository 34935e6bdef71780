/*
 * Holds the fixed details an asset card needs: an analytics value, a translation key for its
 * label, and automation ids for the card, its count, pending badge and status indicator.
 */
using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// Display and automation metadata for an asset card.
/// </summary>
internal record AssetCardMetadata
{
    /// <summary>
    /// All six properties are required and init-only, so each instance must set every one in its
    /// initializer and cannot change them afterwards.
    /// </summary>
    public required string AnalyticsItemValue { get; init; }
    public required MonitorTranslationKeys LabelKey { get; init; }
    public required string CardAutomationId { get; init; }
    public required string CountAutomationId { get; init; }
    public required string PendingBadgeAutomationId { get; init; }
    public required string StatusIndicatorAutomationId { get; init; }
}
