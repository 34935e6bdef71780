/*
 * Analytics notification for the Confirm button on the privacy settings screen, reporting the
 * chosen analytics consent.
 */
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class ConfirmClicked : IUiAnalyticsNotification
{
    public bool AnalyticsEnabled { get; }

    public ConfirmClicked(bool analyticsEnabled)
    {
        AnalyticsEnabled = analyticsEnabled;
    }

    public string FromReference => AnalyticsConsts.PrivacySettings;

    public string ItemName => AnalyticsConsts.Confirm;

    public MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType ItemType =>
        MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType.Button;

    /// <summary>
    /// For analyticsEnabled false this gives "essentials: true, analytics: false"; ToLower turns
    /// "False" into "false".
    /// </summary>
    public string ItemValue => $"essentials: true, analytics: {AnalyticsEnabled.ToString().ToLower()}";
}
