/*
 * Lists the notification event types, each paired with a wire string through EnumMember. The
 * built-in enum converter of System.Text.Json does not read EnumMember. These strings therefore
 * only take effect through a serializer or converter that reads them. Keys mix underscores, dots
 * and one capitalised pair, and several keys are prefixes of others. Treat every string as exact
 * and distinct.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public enum InAppNotificationEventType
{
    /// <summary>
    /// Unknown is the zero default, so an unset value reads as Unknown.
    /// </summary>
    [EnumMember(Value = "unknown")]
    Unknown,

    [EnumMember(Value = "content")]
    Content,

    [EnumMember(Value = "offer")]
    Offer,

    [EnumMember(Value = "ncDetails")]
    NcDetails,

    [EnumMember(Value = "ncAction")]
    NcAction,

    [EnumMember(Value = "user_logout")]
    UserLogout,

    [EnumMember(Value = "meshnet_invitation")]
    MeshnetInvitation,

    /// <summary>
    /// QA variant with its own wire key, separate from MeshnetInvitation.
    /// </summary>
    [EnumMember(Value = "meshnet_invitation_qa")]
    MeshnetInvitationQa,

    [EnumMember(Value = "meshnet_network_update")]
    MeshnetNetworkUpdate,

    [EnumMember(Value = "dark_web_monitor")]
    DarkWebMonitor,

    [EnumMember(Value = "meshnet_machine_delete")]
    MeshnetMachineDeleted,

    [EnumMember(Value = "user_service_update")]
    UserServiceUpdate,

    [EnumMember(Value = "dedicated_server_update")]
    DedicatedServerUpdate,

    [EnumMember(Value = "user_product_update")]
    UserProductUpdate,

    [EnumMember(Value = "transaction_monitoring")]
    TransactionMonitoring,

    [EnumMember(Value = "digital_footprint")]
    DigitalFootprint,

    /// <summary>
    /// FamilyGroupUpdate maps to group_security.group_update. It is a separate member from
    /// FamilyGroupUpdated further down, whose key is family_group_updated.
    /// </summary>
    [EnumMember(Value = "group_security.group_update")]
    FamilyGroupUpdate,

    [EnumMember(Value = "tp.call.scam_identified")]
    FamilyAlertScamCall,

    [EnumMember(Value = "tp.sms.scam_flagged")]
    FamilyAlertScamMessage,

    [EnumMember(Value = "tp.pro.block_bypassed")]
    FamilyAlertBlockedSiteOpened,

    [EnumMember(Value = "tp.pro.scam_alert")]
    FamilyAlertScamSite,

    [EnumMember(Value = "tp.pro.session_hijacked")]
    FamilyAlertSessionHijacked,

    [EnumMember(Value = "tp.pro.malware_kept")]
    FamilyAlertMalwareKept,

    [EnumMember(Value = "tp.rtp.site_unblocked")]
    FamilyAlertSiteMarkedSafe,

    [EnumMember(Value = "dwm.monitor.leak_high")]
    FamilyAlertDataLeak,

    [EnumMember(Value = "dwm.tm.double_charge")]
    FamilyAlertDoubleCharge,

    [EnumMember(Value = "dwm.tm.unusual_amount")]
    FamilyAlertUnusualCharge,

    [EnumMember(Value = "dwm.tm.frequency_spike")]
    FamilyAlertTransactionBurst,

    [EnumMember(Value = "dwm.tm.suspicious_receiver")]
    FamilyAlertSuspiciousPayment,

    [EnumMember(Value = "group.member.joined")]
    FamilyAlertMemberJoined,

    [EnumMember(Value = "group.member.left")]
    FamilyAlertMemberLeft,

    [EnumMember(Value = "group.member.monitoring_changed")]
    FamilyAlertMonitoringChanged,

    /// <summary>
    /// The five keys from here on are prefixes of the more specific tp and dwm keys above. For
    /// example, tp.call and tp.call.scam_identified map to different members, so each string must
    /// match in full.
    /// </summary>
    [EnumMember(Value = "tp.call")]
    FamilyAlertCallProtectionOff,

    [EnumMember(Value = "tp.sms")]
    FamilyAlertMessageProtectionOff,

    [EnumMember(Value = "tp.pro")]
    FamilyAlertThreatProtectionProOff,

    [EnumMember(Value = "tp.rtp")]
    FamilyAlertRealTimeProtectionOff,

    [EnumMember(Value = "dwm.monitor")]
    FamilyAlertDarkWebMonitorOff,

    /// <summary>
    /// Details and Action are the only keys that begin with a capital letter.
    /// </summary>
    [EnumMember(Value = "Details")]
    Details,

    [EnumMember(Value = "Action")]
    Action,

    // Monitor (116) and Dark Web Monitor (119) notification types; the wire keys are inferred from the names.
    [EnumMember(Value = "leaked_email")]
    LeakedEmail,

    [EnumMember(Value = "ucp_push_8")]
    UcpPush8,

    [EnumMember(Value = "monitor_breach_affected_asset")]
    MonitorBreachAffectedAsset,

    [EnumMember(Value = "monitor_bank_account_alert")]
    MonitorBankAccountAlert,

    [EnumMember(Value = "dwm_report_available")]
    DwmReportAvailable,

    [EnumMember(Value = "family_group_updated")]
    FamilyGroupUpdated,

    // Monitor alerts with their own preview layout (157); the wire keys are inferred from the names.
    [EnumMember(Value = "monitor_login_attempt")]
    MonitorLoginAttempt,

    [EnumMember(Value = "monitor_file_leak")]
    MonitorFileLeak,
}
