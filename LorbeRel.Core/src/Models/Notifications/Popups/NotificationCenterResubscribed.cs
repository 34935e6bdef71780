using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Popups;

public record NotificationCenterResubscribed : IBaseEvent;
