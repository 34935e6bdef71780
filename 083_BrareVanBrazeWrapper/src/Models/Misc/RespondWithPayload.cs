/*
 * JSON body pairing a required user id with a RespondWithConfig, plus two opt-in flags.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Misc;

internal record RespondWithPayload
{
    /// <summary>
    /// With WhenWritingDefault, a false flag is left out of the JSON entirely and only true is
    /// written; Feed behaves the same.
    /// </summary>
    [JsonPropertyName("triggers")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool Triggers { get; set; }

    [JsonPropertyName("feed")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool Feed { get; set; }

    [JsonPropertyName("user_id")]
    public required string UserId { get; set; }

    [JsonPropertyName("config")]
    public required RespondWithConfig Config { get; set; }
}
