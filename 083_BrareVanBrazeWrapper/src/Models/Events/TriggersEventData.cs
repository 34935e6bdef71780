namespace BrareVan.BrazeWrapper.Models.Events
{
    using BrareVan.BrazeWrapper.Models.Abstract;
    using System.Diagnostics.CodeAnalysis;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Contains triggers event data.
    /// </summary>
    internal record TriggersEventData : BaseEventData
    {
        /// <summary>
        /// Gets the information about trigger ids.
        /// </summary>
        [JsonPropertyName("trigger_ids")]
        public required string[] TriggerIds { get; init; }
    }
}
