/*
 * Extends templated message data with optional file and image URI lists to prefetch; a TriggerData
 * instance writes its own and inherited keys in one object.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data
{
    internal record TriggerData : TemplatedMessageData
    {
        [JsonPropertyName("prefetch_file_urls")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Uri[]? FileSourcesToPrefetch { get; set; }

        [JsonPropertyName("prefetch_image_urls")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Uri[]? ImageSourcesToPrefetch { get; set; }
    }
}
