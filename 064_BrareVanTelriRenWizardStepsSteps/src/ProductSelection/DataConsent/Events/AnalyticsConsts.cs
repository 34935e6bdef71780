/*
 * Shared string identifiers for the consent analytics notifications: screen references such as
 * privacy_overview and privacy_settings, and item names such as Accept and Back.
 */
namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class AnalyticsConsts
{
    public static string PrivacyOverview = "privacy_overview";
    public static string InstallationSelectionView = "installation_selection_view";
    public static string Accept = "Accept";
    public static string Reject = "Reject";
    public static string Customize = "Customize";
    public static string PrivacySettings = "privacy_settings";
    public static string Back = "Back";
    public static string Analytics = "Analytics";
    public static string Confirm = "Confirm";
}
