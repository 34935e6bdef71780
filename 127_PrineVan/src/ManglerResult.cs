/*
 * JSON envelope for mangler replies: a typed data payload plus an optional error.
 */
using System.Text.Json.Serialization;

namespace PrineVan;

public record ManglerResult<T>
{
    [JsonPropertyName("data")]
    public T? Data { get; init; }

    [JsonPropertyName("error")]
    public ManglerError? Error { get; init; }
}
