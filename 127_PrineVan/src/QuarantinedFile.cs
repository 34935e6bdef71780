/*
 * JSON shapes that ListQuarantinedFiles deserializes: a result code plus a list of entries, each
 * with a UUID, quarantined and original file names, a state and a timestamp.
 */
using System.Text.Json.Serialization;

namespace PrineVan;

public record QuarantinedFile
{
    [JsonPropertyName("uuid")] public Guid UUID { get; init; } = Guid.Empty;

    [JsonPropertyName("quarantined")] public string QuarantinedFileName { get; init; } = string.Empty;

    [JsonPropertyName("original")] public string OriginalFileName { get; init; } = string.Empty;

    [JsonPropertyName("state")] public QuarantinedFileState State { get; init; }

    /// <summary>
    /// Read as nanoseconds and turned into a DateTime by the converter; stays at the Unix epoch if
    /// the field is absent.
    /// </summary>
    [JsonPropertyName("timestamp_ns")]
    [JsonConverter(typeof(DateTimeToNanosecondsConverter))]
    public DateTime Timestamp { get; init; } = DateTimeToNanosecondsConverter.UnixEpoch;
}

public class QuarantinedFiles
{
    [JsonPropertyName("result")] public Result result { get; set; }

    [JsonPropertyName("data")] public List<QuarantinedFile> data { get; set; } = new();
}
