/*
 * Analytics notification for the Back button on the privacy settings screen, with fixed values and
 * an empty item value.
 */
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class BackButtonClicked : IUiAnalyticsNotification
{
    public string FromReference => AnalyticsConsts.PrivacySettings;

    public string ItemName => AnalyticsConsts.Back;

    public MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType ItemType =>
        MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType.Button;

    public string ItemValue => string.Empty;
}
