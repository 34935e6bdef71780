/*
 * Markdown block that also names an image; markdown and indent are inherited.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

public class ContentWithImage : ContentWithMarkdown
{
    [JsonPropertyName("imageName")]
    public string ImageName { get; set; }
}
