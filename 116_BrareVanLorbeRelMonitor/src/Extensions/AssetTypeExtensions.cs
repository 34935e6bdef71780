/*
 * Maps each AssetType to what its dashboard card needs: counts taken from a MonitorSummary, plus a
 * fixed analytics value, label key and automation ids. The two switches are separate, so a new
 * asset type needs a branch in each; without one it gets empty counts but the email card's
 * metadata.
 */
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Extensions;

internal static class AssetTypeExtensions
{
    /// <summary>
    /// Only email and phone carry a pending-verification count; credit cards and national IDs pass
    /// null, so they have no pending value at all. For example, Phone with 3 monitored and 1
    /// pending gives AssetCounts(3, 1). Any unlisted type yields AssetCounts.Empty.
    /// </summary>
    public static AssetCounts ToAssetCounts(this AssetType assetType, MonitorSummary summary) =>
        assetType switch
        {
            AssetType.Email => new AssetCounts(summary.MonitoredEmails, summary.VerificationPendingEmails),
            AssetType.Phone => new AssetCounts(summary.MonitoredPhones, summary.VerificationPendingPhones),
            AssetType.CreditCard => new AssetCounts(summary.MonitoredCreditCards, null),
            AssetType.NationalId => new AssetCounts(summary.MonitoredNationalIds, null),
            _ => AssetCounts.Empty
        };

    /// <summary>
    /// The discard branch covers Email and every other value, so an unknown type renders with the
    /// email label and ids instead of failing. UI automation locates elements by these id strings,
    /// so renaming one breaks those lookups.
    /// </summary>
    public static AssetCardMetadata ToCardMetadata(this AssetType assetType) =>
        assetType switch
        {
            AssetType.Phone => new AssetCardMetadata
            {
                AnalyticsItemValue = "phone_numbers",
                LabelKey = MonitorTranslationKeys.MonitorDwmAssetsPhonesLabel,
                CardAutomationId = "MonitorPhonesCard",
                CountAutomationId = "MonitorPhonesCountText",
                PendingBadgeAutomationId = "MonitorPhonesPendingBadge",
                StatusIndicatorAutomationId = "MonitorPhonesStatusIndicator",
            },
            AssetType.CreditCard => new AssetCardMetadata
            {
                AnalyticsItemValue = "credit_cards",
                LabelKey = MonitorTranslationKeys.MonitorDwmAssetsCreditCardsLabel,
                CardAutomationId = "MonitorCreditCardsCard",
                CountAutomationId = "MonitorCreditCardsCountText",
                PendingBadgeAutomationId = "MonitorCreditCardsPendingBadge",
                StatusIndicatorAutomationId = "MonitorCreditCardsStatusIndicator",
            },
            AssetType.NationalId => new AssetCardMetadata
            {
                AnalyticsItemValue = "national_ids",
                LabelKey = MonitorTranslationKeys.MonitorDwmAssetsNationalIdsLabel,
                CardAutomationId = "MonitorNationalIdsCard",
                CountAutomationId = "MonitorNationalIdsCountText",
                PendingBadgeAutomationId = "MonitorNationalIdsPendingBadge",
                StatusIndicatorAutomationId = "MonitorNationalIdsStatusIndicator",
            },
            _ => new AssetCardMetadata
            {
                AnalyticsItemValue = "email_addresses",
                LabelKey = MonitorTranslationKeys.MonitorDwmAssetsEmailsLabel,
                CardAutomationId = "MonitorEmailsCard",
                CountAutomationId = "MonitorEmailsCountText",
                PendingBadgeAutomationId = "MonitorEmailsPendingBadge",
                StatusIndicatorAutomationId = "MonitorEmailsStatusIndicator",
            },
        };
}
