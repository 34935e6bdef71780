/*
 * Analytics notification for the privacy settings screen being shown from the privacy overview,
 * using the screen item type.
 */
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class DataConsentCustomizeShown : IUiAnalyticsNotification
{
    public string FromReference => AnalyticsConsts.PrivacyOverview;

    public string ItemName => AnalyticsConsts.PrivacySettings;

    public MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType ItemType =>
        MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType.TabOrScreen;

    public string ItemValue => string.Empty;
}
