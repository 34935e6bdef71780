using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Common;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Extensions;

/// <summary>
/// Extension methods mapping <see cref="AssetType"/> to typed count values from a <see cref="MonitorSummary"/>
/// and to per-card presentation metadata.
/// </summary>
internal static class AssetTypeExtensions
{
    /// <summary>
    /// Returns the monitored and pending counts for <paramref name="assetType"/> from <paramref name="summary"/>.
    /// Returns <see cref="AssetCounts.Empty"/> for any asset type not listed.
    /// </summary>
    public static AssetCounts ToAssetCounts(this AssetType assetType, MonitorSummary summary) =>
        assetType switch
        {
            AssetType.Email => new AssetCounts(
                summary.MonitoredEmails,
                summary.VerificationPendingEmails),
            AssetType.Phone => new AssetCounts(
                summary.MonitoredPhones,
                summary.VerificationPendingPhones),
            AssetType.CreditCard => new AssetCounts(
                summary.MonitoredCreditCards,
                PendingCount: null),
            AssetType.NationalId => new AssetCounts(
                summary.MonitoredNationalIds,
                PendingCount: null),
            _ => AssetCounts.Empty
        };

    /// <summary>
    /// Returns the full presentation metadata bundle for a given asset type card, including
    /// translation key for the feature monitoring asset label text and automation IDs.
    /// </summary>
    public static DwmAssetCardMetadata ToCardMetadata(this AssetType assetType) => assetType switch
    {
        AssetType.Phone => new DwmAssetCardMetadata
        {
            AnalyticsItemValue = "phone_numbers",
            LabelKey = DarkWebMonitorTranslationKeys.MonitorDwmAssetsPhonesLabel,
            CardAutomationId = DwmAssetCardAutomationIds.PhonesCard,
            CountAutomationId = DwmAssetCardAutomationIds.PhonesCountText,
            PendingBadgeAutomationId = DwmAssetCardAutomationIds.PhonesPendingBadge,
            StatusIndicatorAutomationId = DwmAssetCardAutomationIds.PhonesStatusIndicator
        },
        AssetType.CreditCard => new DwmAssetCardMetadata
        {
            AnalyticsItemValue = "credit_cards",
            LabelKey = DarkWebMonitorTranslationKeys.MonitorDwmAssetsCreditCardsLabel,
            CardAutomationId = DwmAssetCardAutomationIds.CreditCardsCard,
            CountAutomationId = DwmAssetCardAutomationIds.CreditCardsCountText,
            PendingBadgeAutomationId = DwmAssetCardAutomationIds.CreditCardsPendingBadge,
            StatusIndicatorAutomationId = DwmAssetCardAutomationIds.CreditCardsStatusIndicator
        },
        AssetType.NationalId => new DwmAssetCardMetadata
        {
            AnalyticsItemValue = "national_ids",
            LabelKey = DarkWebMonitorTranslationKeys.MonitorDwmAssetsNationalIdsLabel,
            CardAutomationId = DwmAssetCardAutomationIds.NationalIdsCard,
            CountAutomationId = DwmAssetCardAutomationIds.NationalIdsCountText,
            PendingBadgeAutomationId = DwmAssetCardAutomationIds.NationalIdsPendingBadge,
            StatusIndicatorAutomationId = DwmAssetCardAutomationIds.NationalIdsStatusIndicator
        },
        _ => new DwmAssetCardMetadata
        {
            AnalyticsItemValue = "email_addresses",
            LabelKey = DarkWebMonitorTranslationKeys.MonitorDwmAssetsEmailsLabel,
            CardAutomationId = DwmAssetCardAutomationIds.EmailsCard,
            CountAutomationId = DwmAssetCardAutomationIds.EmailsCountText,
            PendingBadgeAutomationId = DwmAssetCardAutomationIds.EmailsPendingBadge,
            StatusIndicatorAutomationId = DwmAssetCardAutomationIds.EmailsStatusIndicator
        }
    };
}
