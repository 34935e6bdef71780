/*
 * Carries push subscription attributes as JSON; every property is nullable and optional, so none
 * has to be set when the record is created.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Misc;

internal record PushSubscriptionAttributePayload
{
    [JsonPropertyName("user_id")]
    public string? UserId { get; init; }

    [JsonPropertyName("push_token")]
    public string? PushToken { get; init; }

    [JsonPropertyName("custom_push_public_key")]
    public string? CustomPushPublicKey { get; init; }

    [JsonPropertyName("custom_push_user_auth")]
    public string? CustomPushUserAuth { get; init; }
}
