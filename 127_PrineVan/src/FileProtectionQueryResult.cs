/*
 * The JSON shape that HistoryQuery deserializes from the native reply; HistoryQuery then throws if
 * Result is not Ok.
 */
using System.Text.Json.Serialization;

namespace PrineVan;

public record FileProtectionQueryResult
{
    [JsonPropertyName("result")] public Result Result { get; init; }

    [JsonPropertyName("data")]
    public List<FileProtectionScanEntry> ScanEntries { get; init; } = new();

    [JsonPropertyName("records_count")] public long RecordsCount { get; init; }

    [JsonPropertyName("pages_count")] public long PagesCount { get; init; }
}
