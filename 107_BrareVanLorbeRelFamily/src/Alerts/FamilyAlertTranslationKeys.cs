/*
 * Localization keys for family alert texts, passed to GetEnumValue and GetEnumFormattedValue by
 * the alert classes. Most members come in Title and Body pairs per alert kind, and those templates
 * are formatted with member name, device name and local time, in that order. The last three
 * members are button texts chosen by FamilyAlertLink.TextKey.
 */
namespace BrareVan.LorbeRel.Family.Alerts;

internal enum FamilyAlertTranslationKeys
{
    FamilyAlertScamCallTitle,
    FamilyAlertScamCallBody,
    FamilyAlertScamMessageTitle,
    FamilyAlertScamMessageBody,
    FamilyAlertBlockedSiteOpenedTitle,
    FamilyAlertBlockedSiteOpenedBody,
    FamilyAlertScamSiteTitle,
    FamilyAlertScamSiteBody,
    FamilyAlertSessionHijackedTitle,
    FamilyAlertSessionHijackedBody,
    FamilyAlertMalwareKeptTitle,
    FamilyAlertMalwareKeptBody,
    FamilyAlertSiteMarkedSafeTitle,
    FamilyAlertSiteMarkedSafeBody,
    FamilyAlertDataLeakTitle,
    FamilyAlertDataLeakBody,
    FamilyAlertDoubleChargeTitle,
    FamilyAlertDoubleChargeBody,
    FamilyAlertUnusualChargeTitle,
    FamilyAlertUnusualChargeBody,
    FamilyAlertTransactionBurstTitle,
    FamilyAlertTransactionBurstBody,
    FamilyAlertSuspiciousPaymentTitle,
    FamilyAlertSuspiciousPaymentBody,
    FamilyAlertMemberJoinedTitle,
    FamilyAlertMemberJoinedBody,
    FamilyAlertMemberLeftTitle,
    FamilyAlertMemberLeftBody,
    FamilyAlertMonitoringChangedTitle,
    FamilyAlertMonitoringChangedBody,
    FamilyAlertCallProtectionOffTitle,
    FamilyAlertCallProtectionOffBody,
    FamilyAlertMessageProtectionOffTitle,
    FamilyAlertMessageProtectionOffBody,
    FamilyAlertThreatProtectionProOffTitle,
    FamilyAlertThreatProtectionProOffBody,
    FamilyAlertRealTimeProtectionOffTitle,
    FamilyAlertRealTimeProtectionOffBody,
    FamilyAlertDarkWebMonitorOffTitle,
    FamilyAlertDarkWebMonitorOffBody,
    /// <summary>
    /// The default button text, used for every alert type without its own mapping in
    /// FamilyAlertLink.TextKey.
    /// </summary>
    FamilyAlertViewDetailsButtonText,
    FamilyAlertViewMemberButtonText,
    FamilyAlertManageGroupButtonText
}
