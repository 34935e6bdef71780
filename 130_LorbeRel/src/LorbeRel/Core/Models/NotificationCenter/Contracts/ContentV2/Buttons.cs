/*
 * Content block carrying its buttons under the buttons key.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

public class Buttons : BaseContent
{
    [JsonPropertyName("buttons")]
    public Button[] ButtonsList { get; set; }
}
