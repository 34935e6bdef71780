/*
 * Binds a background image's JSON "url" and "on" fields from an element's properties script.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

internal record BackgroundImagePayload
{
    [JsonPropertyName("url")]
    public string Source { get; init; }

    [JsonPropertyName("on")]
    public bool IsEnabled { get; init; }
}
