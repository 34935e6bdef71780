/*
 * Holds the refer-a-friend link read from the JSON "url" field.
 */
#nullable enable
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UI.Referrals;

public class ReferAFriendUrl
{
    [JsonPropertyName("url")]
    public string Url { get; set; }
}
