using MediatR;
using MooseBridaLiaLite;

namespace BrareVan.TelriRen.Shared.Analytics.Notifications;

public interface IUiAnalyticsNotification : INotification
{
    string FromReference { get; }

    string ItemName { get; }

    BridaLiaLiteUserInterfaceItemType ItemType { get; }

    string ItemValue { get; }
}
