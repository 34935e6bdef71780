using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Braze;

namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public record BrazeContentCardsRefreshed(IReadOnlyList<BrazeInAppNotificationData> Cards) : IUiEvent;

public record InAppNotificationsStateChanged(IReadOnlyList<InAppNotificationData> Notifications) : IBaseEvent;

public record InAppSingleNotificationStateChanged(InAppNotificationData NotificationData) : IBaseEvent;

public record InAppInteractiveNotificationCloseClicked(InAppNotificationData NotificationData) : IBaseEvent;

public record InAppInteractiveNotificationDismissed(InAppNotificationData NotificationData) : IBaseEvent;

public record InAppNotificationPopupCloseRequest : IUiEvent;
