namespace BrareVan.BrazeWrapper.Models.Responses;

using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Responses.Data;

/// <summary>
/// Payload representing a push notification message.
/// </summary>
internal record PushNotificationPayload : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets or sets the notification title.
    /// </summary>
    [JsonPropertyName("t")]
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the notification body.
    /// </summary>
    [JsonPropertyName("a")]
    public string Body { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the notification icon URL.
    /// </summary>
    [JsonPropertyName("i")]
    public Uri? IconUrl { get; set; }

    /// <summary>
    /// Gets or sets the notification image URL.
    /// </summary>
    [JsonPropertyName("img")]
    public Uri? ImageUrl { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the notification requires user interaction.
    /// </summary>
    [JsonPropertyName("ri")]
    public bool RequiresInteraction { get; set; }

    /// <summary>
    /// Gets or sets the notification action URL.
    /// </summary>
    [JsonPropertyName("u")]
    public Uri? ActionUrl { get; set; }

    /// <summary>
    /// Gets or sets the campaign ID.
    /// </summary>
    [JsonPropertyName("cid")]
    public string CampaignId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets additional extra data keys.
    /// </summary>
    [JsonPropertyName("e")]
    public Dictionary<string, JsonElement> ExtraData { get; set; } = [];

    /// <summary>
    /// Gets or sets a value indicating whether this notification is a test related
    /// to push fetch triggers.
    /// </summary>
    [JsonPropertyName("ab_push_fetch_test_triggers_key")]
    public bool PushFetchTestTriggersKey { get; set; } = false;

    /// <summary>
    /// Gets or sets optional A/B testing cards. Present only if user eligible.
    /// </summary>
    [JsonPropertyName("ab_cd")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public CardsPayload? CardData { get; set; } = null;

    /// <summary>
    /// Gets or sets ID of user that was eligible for A/B cards.
    /// It can be: logged in user, anonymous in-app user or device id.
    /// Present only if user eligible.
    /// </summary>
    [JsonPropertyName("ab_cd_uid")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? CardDataUserId { get; set; } = null;

    /// <summary>
    /// Gets or sets action buttons of push notification.
    /// </summary>
    [JsonPropertyName("pab")]
    public PushActionButtonPayload[] ActionButtons { get; set; } = [];
}
