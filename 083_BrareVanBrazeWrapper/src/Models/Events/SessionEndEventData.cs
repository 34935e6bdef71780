namespace BrareVan.BrazeWrapper.Models.Events
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Abstract;
    using BrareVan.BrazeWrapper.Models.Converters;

    /// <summary>
    /// Contains session end event data.
    /// </summary>
    internal record SessionEndEventData : BaseEventData
    {
        /// <summary>
        /// Gets the information about session duration.
        /// </summary>
        [JsonPropertyName("d")]
        [JsonConverter(typeof(DoubleSecondsToTimeSpanConverter))]
        public required TimeSpan SessionDuration { get; init; }
    }
}
