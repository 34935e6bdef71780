/*
 * Analytics notification for a click on the Accept button of the privacy overview, with an empty
 * item value; published when all consent is confirmed.
 */
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class AcceptClicked : IUiAnalyticsNotification
{
    public string FromReference => AnalyticsConsts.PrivacyOverview;
    public string ItemName => AnalyticsConsts.Accept;
    public BridaLiaLiteUserInterfaceItemType ItemType => BridaLiaLiteUserInterfaceItemType.Button;
    public string ItemValue => string.Empty;
}
