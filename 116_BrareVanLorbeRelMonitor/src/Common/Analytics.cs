/*
 * Holds the fixed snake_case string values that the Monitor module records in analytics events.
 * The values are grouped under headings: user actions, navigation, journey buttons, banners,
 * alerts, transaction monitoring, digital footprint alerts and walkthrough steps. Each value is a
 * const, so it is compiled into the code that reads it. Editing one changes what gets reported and
 * splits any report keyed on the old string.
 */
namespace BrareVan.LorbeRel.Monitor.Common;

internal static class Analytics
{
    /// <summary>
    /// Has the same "dwm" value as DarkWebBannerValue, but the two are separate constants, so
    /// changing one leaves the other unchanged.
    /// </summary>
    public const string DarkWebMonitorName = "dwm";
    // User action fields
    public const string AlertReviewResolve = "review_and_resolve";
    /// <summary>
    /// The in-app and push alert values differ only in their _inapp and _push suffixes, the same
    /// pairing the digital footprint alert values follow further down.
    /// </summary>
    public const string AlertInAppNotification = "monitor_alert_inapp";
    public const string AlertToastNotification = "monitor_alert_push";
    // Navigation fields
    public const string Monitor = "monitor";
    public const string HomeScreen = "home_screen";
    public const string ProductHubMain = "product_hub";
    public const string MonitorScreen = "monitor_screen";
    public const string MonitorDashboard = "monitor_dashboard";
    public const string MonitorUpgrade = "monitor_upgrade";
    public const string MonitoringSettings = "monitoring_settings";
    // Journey button names
    public const string MonitorTurnOn = "monitor_turn_on";
    public const string MonitorReviewAndResolve = "monitor_review_and_resolve";
    public const string MonitorAddAssets = "monitor_add_assets";
    public const string MonitorCouldntLoadData = "monitor_couldnt_load_data";
    public const string MonitorOsintLocked = "monitor_osint_locked";
    public const string MonitorOsintCheck = "monitor_osint_check";
    public const string MonitorOsintReview = "monitor_osint_review";
    public const string MonitorOsintTryAgain = "monitor_osint_try_again";
    /// <summary>
    /// These are the Eligible and Outdated member names of DigitalFootprintReportStatus in
    /// lowercase, written out by hand, so renaming an enum member does not update them.
    /// </summary>
    public const string OsintEligibleValue = "eligible";
    public const string OsintOutdatedValue = "outdated";
    public const string TryAgain = "try_again";
    // Journey screen names
    public const string VisitSupportCenter = "visit_support_center";
    // Banner event name for alert, used in both click and open events
    public const string DarkWebBannerValue = "dwm";
    /// <summary>
    /// Banner values name only the monitoring kind, while the alert values below add an _alert
    /// suffix, for example dwm against dwm_alert.
    /// </summary>
    public const string TransactionMonitoringBannerValue = "transaction_monitoring";
    // Alert event names
    public const string DarkWebAlertValue = "dwm_alert";
    public const string TransferAlertValue = "transfer_alert";
    public const string TransferAndDarkWebAlertValue = "transfer_and_dwm_alert";
    // Transaction Monitoring
    public const string MonitorAddBankAccount = "monitor_add_bank_account";
    public const string MonitorLinkBankAccount = "monitor_link_bank_account";
    public const string MonitorLinkBankAccountLocked = "monitor_link_bank_account_locked";
    public const string SubscriptionTierDisclaimer = "subscription_tier_disclaimer";
    public const string GotIt = "got_it";
    public const string MonitorAddDarkWebAssets = "monitor_add_dwm_assets";
    public const string MonitorAssetCard = "monitor_asset_card";
    public const string MonitorAssetCardLocked = "monitor_asset_card_locked";
    /// <summary>
    /// These four asset card values are plural literals and are not derived from the singular
    /// AssetType enum members.
    /// </summary>
    public const string EmailAssetCardValue = "email_addresses";
    public const string NationalIdAssetCardValue = "national_ids";
    public const string CreditCardAssetCardValue = "credit_cards";
    public const string PhoneAssetCardValue = "phone_numbers";
    public const string TransactionAlertValue = "transaction_alert";
        // Digital Footprint (OSINT) alert types
    public const string DigitalFootprintPushAlertReportReady = "monitor_osint_report_ready_push";
    public const string DigitalFootprintPushAlertReportAvailable = "monitor_osint_report_available_push";
    public const string DigitalFootprintPushAlertReportFailed = "monitor_osint_report_failed_push";
    public const string DigitalFootprintInAppAlertReportReady = "monitor_osint_report_ready_inapp";
    public const string DigitalFootprintInAppAlertReportAvailable = "monitor_osint_report_available_inapp";
    public const string DigitalFootprintInAppAlertReportFailed = "monitor_osint_report_failed_inapp";
    // Default values for new digital footprint notification types
    public const string DigitalFootprintDefaultPushAlert = "monitor_osint_alert_push";
    public const string DigitalFootprintDefaultInAppAlert = "monitor_osint_alert_inapp";
    /// <summary>
    /// The click values are bare verbs such as view_report and check, while
    /// DigitalFootprintDefaultClick keeps the monitor_osint_ prefix.
    /// </summary>
    public const string DigitalFootprintViewReportClick = "view_report";
    public const string DigitalFootprintCheckClick = "check";
    public const string DigitalFootprintCheckAgainClick = "check_again";
    public const string DigitalFootprintDefaultClick = "monitor_osint_click";
    // Digital Footprint walkthrough navigation fields
    public const string DigitalFootprintWalkthroughStep1 = "walkthrough_monitor_step1";
    public const string DigitalFootprintWalkthroughStep2 = "walkthrough_monitor_step2";
    public const string DigitalFootprintWalkthroughStep3 = "walkthrough_monitor_step3";
    public const string DigitalFootprintWalkthroughButtonNext = "next";
    public const string DigitalFootprintWalkthroughButtonLater = "later";
    public const string DigitalFootprintWalkthroughButtonStartMonitoring = "start_monitoring";
    public const string DigitalFootprintWalkthroughShaq = "shaq";
}
