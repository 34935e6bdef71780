using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Other;

public record InAppNotificationHyperlinkClicked(string Link, string AnalyticsKey) : IBaseEvent;
