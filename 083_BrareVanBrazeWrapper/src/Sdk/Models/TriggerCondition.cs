using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Models;

/// <summary>
///  Trigger condition in which the custom event (or other event type) should be triggered.
/// </summary>
public sealed record TriggerCondition
{
    /// <summary>
    /// Condition type.
    /// </summary>
    public TriggerConditionType Type { get; set; } = TriggerConditionType.Unknown;
    /// <summary>
    /// Event names associated with condition.
    /// </summary>
    public string[] AppIds { get; set; } = [];
}
