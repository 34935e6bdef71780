namespace BrareVan.BrazeWrapper.Models.Abstract
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Converters;
    using BrareVan.BrazeWrapper.Models.Types;

    /// <summary>
    /// Contains basic information about the event.
    /// </summary>
    internal abstract record BaseEventPayload
    {
        /// <summary>
        /// The name is set only by the derived type's constructor and has no setter, so each
        /// payload type fixes its own event name; deserialization cannot set it, since Name is
        /// get-only.
        /// </summary>
        private readonly EventName eventName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseEventPayload"/> class.
        /// </summary>
        /// <param name="name">Event name.</param>
        protected BaseEventPayload(EventName name)
            => this.eventName = name;

        /// <summary>
        /// Gets the information about event name.
        /// </summary>
        [JsonPropertyName("name")]
        [JsonConverter(typeof(StringValueJsonConverter<EventName>))]
        public EventName Name
            => this.eventName;

        /// <summary>
        /// Gets the information about time.
        /// </summary>
        [JsonPropertyName("time")]
        [JsonConverter(typeof(UnixDecimalSecondsToDateTimeOffsetConverter))]
        public required DateTimeOffset Time { get; init; }

        /// <summary>
        /// Gets the information about session id.
        /// </summary>
        [JsonPropertyName("session_id")]
        public required Guid SessionId { get; init; }

        /// <summary>
        /// Gets the information about user id.
        /// </summary>
        [JsonPropertyName("user_id")]
        public required string UserId { get; init; }
    }
}
