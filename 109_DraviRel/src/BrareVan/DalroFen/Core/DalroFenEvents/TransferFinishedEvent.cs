using System;
using BrareVan.DalroFen.Entities.Sessions;
using System.Text.Json.Serialization;

namespace BrareVan.DalroFen.Core.DalroFenEvents
{
    /// <summary>
    /// A plain struct, not a record, so it has no generated member-wise equality or readable
    /// ToString. Being a value type, it is copied on assignment.
    /// </summary>
    public struct TransferFinishedEvent : IDalroFenEvent
    {
        [property: JsonPropertyName("additional_event_data")]
        public DalroFenEventAdditionalData AdditionalEventData { get; set; }

        [property: JsonPropertyName("reason")]
        public TransferFinishedEventReason Reason { get; set; }

        [property: JsonPropertyName("transfer_id")]
        public Guid TransferId { get; set; }

        /// <summary>
        /// A long count; its unit and epoch are not fixed here.
        /// </summary>
        [property: JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }
    } /* TransferFinishedEvent */
}
