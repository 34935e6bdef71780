/*
 * Analytics notification for a hyperlink on the final_view screen; the caller supplies the item
 * name, and the item value is empty.
 */
using MediatR;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished.Messages;

internal sealed record ContactSupportPressed(string ItemName) : IUiAnalyticsNotification
{
    public string FromReference => "final_view";
    public BridaLiaLiteUserInterfaceItemType ItemType => BridaLiaLiteUserInterfaceItemType.Hyperlink;
    public string ItemValue => string.Empty;
}
