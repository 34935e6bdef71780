/*
 * Analytics notification for the analytics switch on the privacy settings screen; only ItemValue
 * comes from the caller.
 */
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal sealed record AnalyticsToggled(string ItemValue) : IUiAnalyticsNotification
{
    public string FromReference => AnalyticsConsts.PrivacySettings;

    public string ItemName => AnalyticsConsts.Analytics;

    public MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType ItemType =>
        MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType.Switch;
}
