/*
 * Defines fixed identifier strings for the Monitor menu item and for four asset cards. Each card
 * has an identifier for the card itself, its count text, its pending badge and its status
 * indicator.
 */
namespace BrareVan.LorbeRel.Monitor.Common;

internal static class AutomationIds
{
    public const string MonitorMenuItem = "DarkWebMonitorMenuItem";

    /// <summary>
    /// Each of the four groups follows the Monitor&lt;Asset&gt;&lt;Part&gt; pattern, while
    /// MonitorMenuItem breaks it because its value starts with DarkWebMonitor.
    /// </summary>
    public const string EmailsCard = "MonitorEmailsCard";
    public const string EmailsCountText = "MonitorEmailsCountText";
    public const string EmailsPendingBadge = "MonitorEmailsPendingBadge";
    public const string EmailsStatusIndicator = "MonitorEmailsStatusIndicator";

    public const string NationalIdsCard = "MonitorNationalIdsCard";
    public const string NationalIdsCountText = "MonitorNationalIdsCountText";
    public const string NationalIdsPendingBadge = "MonitorNationalIdsPendingBadge";
    public const string NationalIdsStatusIndicator = "MonitorNationalIdsStatusIndicator";

    public const string CreditCardsCard = "MonitorCreditCardsCard";
    public const string CreditCardsCountText = "MonitorCreditCardsCountText";
    public const string CreditCardsPendingBadge = "MonitorCreditCardsPendingBadge";
    public const string CreditCardsStatusIndicator = "MonitorCreditCardsStatusIndicator";

    public const string PhonesCard = "MonitorPhonesCard";
    public const string PhonesCountText = "MonitorPhonesCountText";
    public const string PhonesPendingBadge = "MonitorPhonesPendingBadge";
    public const string PhonesStatusIndicator = "MonitorPhonesStatusIndicator";
}
