/*
 * Automation ID constants for the four asset cards: emails, national IDs, credit cards and phones.
 * Each card has four IDs: the card itself, its count text, its pending badge and its status
 * indicator. AssetTypeExtensions.ToCardMetadata copies each group of four into a
 * DwmAssetCardMetadata. They are compile-time constants, so changing a value changes the ID that
 * UI automation looks up.
 */
namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Common;

/// <summary>
/// Stable automation IDs for the asset-type cards, used by
/// <see cref="BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models.DwmAssetCardMetadata"/> factories.
/// </summary>
internal static class DwmAssetCardAutomationIds
{
    public const string EmailsCard = "MonitorDwmEmailsCard";
    public const string EmailsCountText = "MonitorDwmEmailsCountText";
    public const string EmailsPendingBadge = "MonitorDwmEmailsPendingBadge";
    public const string EmailsStatusIndicator = "MonitorDwmEmailsStatusIndicator";

    /// <summary>
    /// National IDs and credit cards still define pending-badge IDs, even though ToAssetCounts
    /// gives those types a null pending count.
    /// </summary>
    public const string NationalIdsCard = "MonitorDwmNationalIdsCard";
    public const string NationalIdsCountText = "MonitorDwmNationalIdsCountText";
    public const string NationalIdsPendingBadge = "MonitorDwmNationalIdsPendingBadge";
    public const string NationalIdsStatusIndicator = "MonitorDwmNationalIdsStatusIndicator";

    public const string CreditCardsCard = "MonitorDwmCreditCardsCard";
    public const string CreditCardsCountText = "MonitorDwmCreditCardsCountText";
    public const string CreditCardsPendingBadge = "MonitorDwmCreditCardsPendingBadge";
    public const string CreditCardsStatusIndicator = "MonitorDwmCreditCardsStatusIndicator";

    public const string PhonesCard = "MonitorDwmPhonesCard";
    public const string PhonesCountText = "MonitorDwmPhonesCountText";
    public const string PhonesPendingBadge = "MonitorDwmPhonesPendingBadge";
    public const string PhonesStatusIndicator = "MonitorDwmPhonesStatusIndicator";
}
