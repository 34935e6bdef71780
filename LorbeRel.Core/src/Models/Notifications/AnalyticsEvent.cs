using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;

public record AnalyticsEvent(
    UIAnalyticItemType AnalyticsItemType,
    string ItemName,
    string? FromReference = null,
    string? Value = null) : IBaseEvent;
