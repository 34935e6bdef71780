/*
 * Deserializes an onClick handler's list of Braze events, empty when absent.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

internal record OnClickHandler
{
    [JsonPropertyName("brazeEvents")]
    public ScriptEvent[] Events { get; init; } = [];
}
