/*
 * Describes one notification through settable properties. Both time spans are nullable, so
 * implementers and readers must handle null for expiry and grace.
 */
using System;

namespace BrareVan.UI.Aurora.Controls.Notifications;

public interface INotificationMessage
{
    string Id { get; set; }
    object Content { get; set; }
    string AreaName { get; set; }
    TimeSpan? ExpirationTime { get; set; }
    TimeSpan? GracePeriod { get; set; }
    Action OnClick { get; set; }
    Action OnClose { get; set; }
    Action OnShown { get; set; }
    Action OnCloseClick { get; set; }
    bool IsClosable { get; set; }
    string CloseButtonAutomationName { get; set; }
}
