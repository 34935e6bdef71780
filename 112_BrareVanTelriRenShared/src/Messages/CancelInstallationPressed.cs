/*
 * MediatR notification holding the reference it was sent from, which doubles as a UI analytics
 * event with a fixed item name, default item type and empty value.
 */
using MediatR;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.Notifications;

namespace BrareVan.TelriRen.Shared.Messages;

public sealed record CancelInstallationPressed(string FromReference) : IUiAnalyticsNotification, INotification
{
    public string ItemName => "cancel_installation";

    public BridaLiaLiteUserInterfaceItemType ItemType => default;

    public string ItemValue => string.Empty;
}
