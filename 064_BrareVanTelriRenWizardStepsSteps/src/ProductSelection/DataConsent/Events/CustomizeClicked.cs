/*
 * Analytics notification for the Customize button on the privacy overview screen, with fixed
 * values and an empty item value.
 */
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class CustomizeClicked : IUiAnalyticsNotification
{
    public string FromReference => AnalyticsConsts.PrivacyOverview;

    public string ItemName => AnalyticsConsts.Customize;

    public MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType ItemType =>
        MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType.Button;

    public string ItemValue => string.Empty;
}
