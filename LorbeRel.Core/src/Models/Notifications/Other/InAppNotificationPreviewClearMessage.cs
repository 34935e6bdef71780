using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Other;

public record InAppNotificationPreviewClearMessage(string? Tag = null) : IBaseEvent;
