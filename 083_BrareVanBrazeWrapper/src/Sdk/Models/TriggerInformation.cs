using BrareVan.BrazeWrapper.Models.Responses.Data;
using System;

namespace BrareVan.BrazeWrapper.Sdk.Models;

/// <summary>
/// Trigger information. Used to specify actions to execute on evet reception.
/// </summary>
public sealed record TriggerInformation
{
    /// <summary>
    /// Trigger identifier.
    /// </summary>
    public required string TriggerId { get; init; }
    /// <summary>
    /// Trigger type.
    /// </summary>
    public required string TriggerType { get; init; }
    /// <summary>
    /// Conditions in which the trigger shoud be initiated/executed.
    /// </summary>
    public required TriggerCondition[] Conditions { get; init; }
    /// <summary>
    /// In-App message identifier of the trigger.
    /// </summary>
    public required string ResponseId { get; init; }
    /// <summary>
    /// Asset URLs to prefetch.
    /// </summary>
    public Uri[] AssetsToPrefetch { get; set; } = [];
    /// <summary>
    /// Delay. Specifies how long to wait until showing the message on the scren.
    /// If the message does not appear after that time frame since the event occured, the message
    /// will not be shown at all.
    /// </summary>
    public TimeSpan Delay { get; set; } = TimeSpan.Zero;
    /// <summary>
    /// Defines date-time from which the event will start to be active.
    /// </summary>
    public required DateTimeOffset StartTime { get; init; }
    /// <summary>
    /// Defines date-time on which the event will stop to be active.
    /// </summary>
    public DateTimeOffset? EndTime { get; set; }
    /// <summary>
    /// The higher the value the higher the probability will be event will be shown on top of the current one.
    /// </summary>
    public long Priority { get; set; } = 0;

    /// <summary>
    /// Raw response data this trigger came from, kept internal so it stays out of the public model;
    /// it is null unless set, so readers must handle null. As a record member it still takes part
    /// in Equals, so two triggers with the same public values differ if this differs, and a "with"
    /// copy shares the same TriggerData reference instead of cloning it.
    /// </summary>
    internal TriggerData? RawTriggerData { get; set; } = null;
}
