/*
 * Analytics notification for the privacy overview being shown from the installation selection
 * view, using the screen item type.
 */
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;

internal class DataConsentPopupShown : IUiAnalyticsNotification
{
    public string FromReference => AnalyticsConsts.InstallationSelectionView;

    public string ItemName => AnalyticsConsts.PrivacyOverview;

    public MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType ItemType =>
        MooseBridaLiaLite.BridaLiaLiteUserInterfaceItemType.TabOrScreen;

    public string ItemValue => string.Empty;
}
