/*
 * Analytics notification for the Reject button on the privacy overview screen, with fixed values
 * and an empty item value.
 */
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class RejectClicked : IUiAnalyticsNotification
{
    public string FromReference => AnalyticsConsts.PrivacyOverview;

    public string ItemName => AnalyticsConsts.Reject;

    public MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType ItemType =>
        MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType.Button;

    public string ItemValue => string.Empty;
}
