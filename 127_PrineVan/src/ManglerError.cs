/*
 * Error part of a mangler JSON reply: a numeric code and message text.
 */
using System.Text.Json.Serialization;

namespace PrineVan;

public record ManglerError
{
    [JsonPropertyName("code")]
    public int Code { get; init; }

    [JsonPropertyName("message")]
    public string Message { get; init; } = string.Empty;
}
