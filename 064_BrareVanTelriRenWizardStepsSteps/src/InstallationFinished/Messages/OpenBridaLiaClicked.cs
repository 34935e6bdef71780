/*
 * Analytics notification for a button on final_view whose item name is launch_lorberel rather than
 * the type's own name, with an empty item value.
 */
using MediatR;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;
namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished.Messages;

internal sealed record OpenBridaLiaClicked : IUiAnalyticsNotification
{
    public string FromReference => "final_view";
    public string ItemName => "launch_lorberel";
    public BridaLiaLiteUserInterfaceItemType ItemType => BridaLiaLiteUserInterfaceItemType.Button;
    public string ItemValue => string.Empty;
}
