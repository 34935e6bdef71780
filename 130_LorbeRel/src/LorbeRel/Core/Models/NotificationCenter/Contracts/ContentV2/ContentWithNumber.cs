/*
 * Markdown block carrying an integer number; a missing key leaves it 0.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

public class ContentWithNumber : ContentWithMarkdown
{
    [JsonPropertyName("number")]
    public int Number { get; set; }
}
