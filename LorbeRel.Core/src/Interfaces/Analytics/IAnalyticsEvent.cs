using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces.Analytics;

/// <summary>
/// A user interaction reported to analytics: where it happened, what was used and with which value.
/// </summary>
public interface IAnalyticsEvent
{
    string FromReference { get; }

    string ItemName { get; }

    object? Value { get; }

    UIAnalyticItemType AnalyticsItemType { get; }
}
