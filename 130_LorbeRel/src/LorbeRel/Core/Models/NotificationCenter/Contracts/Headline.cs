/*
 * Headline block: inherits the fields of BodyText and adds a bold phrase string.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class Headline : BodyText
{
    [JsonPropertyName("boldPhrase")]
    public string BoldPhrase { get; set; }
}
