using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Connection;

public record UiConnectionClicked(string? ParentName, string? AnalyticKey = null, string? EventValue = null) : IBaseEvent;
