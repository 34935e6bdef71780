using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Messages;

/// <summary>
/// Published each time the product selection step is shown.
/// </summary>
internal sealed record InstallationSelectionShown : IUiAnalyticsNotification
{
    public string FromReference => "installation_selection_view";
    public string ItemName => "installation_selection_view";
    public BridaLiaLiteUserInterfaceItemType ItemType => BridaLiaLiteUserInterfaceItemType.TabOrScreen;
    public string ItemValue => string.Empty;
}
