/*
 * String constants for the dark web monitor code. They cover UI automation ids for asset texts and
 * icons, user-journey event names, a side-panel automation id, the navigation token for its main
 * tab, and analytics screen and action names. Views, navigation and tracking code all compare
 * against these values, so each literal is defined in one place.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Common;

/// <summary>
/// The Pending and Verified sets mirror each other for the same four asset kinds. Each set also has
/// one icon for its verification state.
/// </summary>
internal static class AssetAutomationIds
{
    public const string PendingEmailsText = "DarkWebMonitorPendingEmailsText";
    public const string PendingPhonesText = "DarkWebMonitorPendingPhonesText";
    public const string PendingCreditCardsText = "DarkWebMonitorPendingCreditCardsText";
    public const string PendingNationalIdsText = "DarkWebMonitorPendingNationalIdsText";

    public const string VerifiedEmailsText = "DarkWebMonitorVerifiedEmailsText";
    public const string VerifiedPhonesText = "DarkWebMonitorVerifiedPhonesText";
    public const string VerifiedCreditCardsText = "DarkWebMonitorVerifiedCreditCardsText";
    public const string VerifiedNationalIdsText = "DarkWebMonitorVerifiedNationalIdsText";

    public const string PendingAssetIcon = "DarkWebMonitorAssetManagementEmailsPendingIcon";
    public const string VerifiedAssetIcon = "DarkWebMonitorAssetManagementIcon";
}
/// <summary>
/// Each value comes from nameof, so the string equals the constant's own identifier. Renaming a
/// constant also changes the string that any consumer receives.
/// </summary>
internal static class UserJourney
{
    public const string DarkWebMonitorAddEmailsButtonClicked = nameof(DarkWebMonitorAddEmailsButtonClicked);
    public const string DarkWebMonitorTabClicked = nameof(DarkWebMonitorTabClicked);
    public const string InstallUpdateClicked = nameof(InstallUpdateClicked);
    public const string EnableDarkWebMonitorClicked = nameof(EnableDarkWebMonitorClicked);
    public const string DarkWebMonitorSettingsButtonClicked = nameof(DarkWebMonitorSettingsButtonClicked);
    public const string DarkWebMonitorAssetManagementButtonClicked = nameof(DarkWebMonitorAssetManagementButtonClicked);
    public const string DarkWebMonitorReviewAndResolveButtonClicked = nameof(DarkWebMonitorReviewAndResolveButtonClicked);
    public const string DarkWebMonitorInAppNotificationClicked = nameof(DarkWebMonitorInAppNotificationClicked);
    public const string SelectPlanClicked = nameof(SelectPlanClicked);
}
internal static class SidePanelAutomationIds
{
    /// <summary>
    /// This value also comes from nameof, so renaming the constant changes the automation id.
    /// </summary>
    public const string DarkWebMonitorMenuItem = nameof(DarkWebMonitorMenuItem);
}
internal static class Navigation
{
    /// <summary>
    /// OpenMonitorTabDeepLinkActionHandler casts this token to NavigationUri to open the monitor's
    /// main tab. Changing the value changes where that deep link lands.
    /// </summary>
    public const string DarkWebMonitorUrlToken = "darkWebMonitor";
}

/// <summary>
/// These are hand-written literals, unlike the nameof values in UserJourney. The identifier and the
/// tracked string can differ, and renaming a constant leaves the tracked value unchanged.
/// </summary>
internal static class Analytics
{
    public const string DarkWebMonitorName = "dwm";
    public const string HomeScreen = "DWM_homeScreen";
    public const string BuySubscription = "buy_subscription";
    public const string Enable = "enable_DWM";
    public const string AddEmail = "add_email";
    public const string ManageEmail = "manage_email";
    public const string ReviewResolve = "review_and_resolve_leaks";
    public const string GoToSettings = "go_to_settings";
    public const string AlertReviewResolve = "DWM_alert_review_and_resolve";
    public const string AlertInAppNotification = "DWM_alert_inapp";
    public const string AlertToastNotification = "DWM_alert_toast";
    public const string DashboardScreen = "dashboard_screen";
    public const string DarkWebMonitorManage = "dwm_manage";
    public const string DarkWebMonitorReview = "dwm_review";
    public const string ProductHubMain = "product_hub";
    public const string TurnOn = "turn_on";
    public const string LeaksFound = "leaks_found";
    public const string NoLeaks = "no_leaks";
}
