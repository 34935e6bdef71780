/*
 * Public event struct for IMelranexDropEvent whose properties System.Text.Json reads from
 * snake_case keys: transfer id, reason, timestamp and nested data.
 */
using System;
using BrareVan.MelranexDrop.Entities.Sessions;
using System.Text.Json.Serialization;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    public struct TransferFinishedEvent : IMelranexDropEvent
    {
        /// <summary>
        /// As a struct, this is never null; when the key is absent it keeps null strings, zero
        /// status and false.
        /// </summary>
        [property: JsonPropertyName("additional_event_data")]
        public MelranexDropEventAdditionalData AdditionalEventData { get; set; }

        [property: JsonPropertyName("reason")]
        public TransferFinishedEventReason Reason { get; set; }

        [property: JsonPropertyName("transfer_id")]
        public Guid TransferId { get; set; }

        [property: JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }
    } /* TransferFinishedEvent */
}
