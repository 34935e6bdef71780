/*
 * Analytics notification describing a button named close_installer on the final_view screen, with
 * an empty item value.
 */
using MediatR;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;
namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished.Messages;

internal sealed record CloseInstallerClicked : IUiAnalyticsNotification
{
    public string FromReference => "final_view";
    public string ItemName => "close_installer";
    public BridaLiaLiteUserInterfaceItemType ItemType => BridaLiaLiteUserInterfaceItemType.Button;
    public string ItemValue => string.Empty;
}
