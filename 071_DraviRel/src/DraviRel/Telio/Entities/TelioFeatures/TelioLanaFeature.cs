/*
 * Immutable settings pairing an event path with a production flag, serialized as event_path and
 * prod.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioLanaFeature
    {
        [JsonPropertyName("event_path")]
        public string EventPath { get; }

        [JsonPropertyName("prod")]
        public bool IsProd { get; }

        public TelioLanaFeature(string eventPath, bool isProd)
        {
            EventPath = eventPath;
            IsProd = isProd;
        }
    }
}
