/*
 * Analytics record for a click on the LorbeRel extension checkbox of the installation selection
 * view; the item value comes from the record's constructor.
 */
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Messages;

internal sealed record LorbeRelExtensionCheckBoxClicked(string ItemValue) : IUiAnalyticsNotification
{
    public string FromReference => "installation_selection_view";
    public string ItemName => "lorberel_extension_checkbox";
    public BridaLiaLiteUserInterfaceItemType ItemType => BridaLiaLiteUserInterfaceItemType.CheckBox;
}
