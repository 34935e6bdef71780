/*
 * Analytics notification identifying the final_view screen itself, so its from-reference and item
 * value are both empty strings.
 */
using MediatR;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;
namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished.Messages;

internal sealed record FinalViewShown : IUiAnalyticsNotification
{
    public string FromReference => string.Empty;
    public string ItemName => "final_view";
    public BridaLiaLiteUserInterfaceItemType ItemType => BridaLiaLiteUserInterfaceItemType.TabOrScreen;
    public string ItemValue => string.Empty;
}
