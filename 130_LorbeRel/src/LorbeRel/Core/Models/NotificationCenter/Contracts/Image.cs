/*
 * Legacy image block that names its image through the imageName key.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class Image : BaseContent
{
    [JsonPropertyName("imageName")]
    public string Name { get; set; }
}
