/*
 * Nests a required RespondWithConfig under the JSON "config" key.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Misc;

internal record RespondWithConfigPayload
{
    [JsonPropertyName("config")]
    public required RespondWithConfig Config { get; set; }
}
