/*
 * Error body of an event, mapping the JSON level, code and msg fields; each is an empty string
 * when the field is absent.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities
{
    public class TelioError
    {
        [JsonPropertyName("level")]
        public string Level { get; set; } = string.Empty;

        [JsonPropertyName("code")]
        public string Code { get; set; } = string.Empty;

        [JsonPropertyName("msg")]
        public string Message { get; set; } = string.Empty;
    }
}
