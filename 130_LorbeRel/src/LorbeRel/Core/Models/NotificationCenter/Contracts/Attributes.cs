/*
 * Holds a notification's attribute fields as read by System.Text.Json, each mapped to a fixed JSON
 * key. Array properties start as empty arrays, so a missing key leaves them non-null. The body
 * font size starts at 14 and both flags start false. Expiry is read through NcExpiryTimeConverter
 * and starts at DateTime.MaxValue, so a payload without the key yields the latest representable
 * time.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Converters;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class Attributes
{
    [JsonPropertyName("iconID")]
    public string Icon { get; set; }

    [JsonPropertyName("title")]
    public string Title { get; set; }

    [JsonPropertyName("body")]
    public string Body { get; set; }

    [JsonPropertyName("ctaName")]
    public string CtaName { get; set; }

    [JsonPropertyName("ctaNameExt")]
    public string CtaExtendedName { get; set; }

    [JsonPropertyName("ctaExtURL")]
    public string CtaExtendedUrl { get; set; }

    [JsonPropertyName("gaLabel")]
    public string AnalyticsLabel { get; set; }

    [JsonPropertyName("userLocale")]
    public string UserLocale { get; set; }

    [JsonPropertyName("disclNote")]
    public string DisclaimerNote { get; set; }

    [JsonPropertyName("mainBodyFontSize")]
    public double BodyFontSize { get; set; } = 14;

    /// <summary>
    /// Legacy content blocks; each element is read through the converter declared on the
    /// BaseContent class.
    /// </summary>
    [JsonPropertyName("content")]
    public BaseContent[] Content { get; set; } = Array.Empty<BaseContent>();

    /// <summary>
    /// Newer blocks use the BaseContent class from the ContentV2 namespace. The type is qualified
    /// because a bare BaseContent here resolves to the legacy class.
    /// </summary>
    [JsonPropertyName("contentV2")]
    public ContentV2.BaseContent[] ContentV2 { get; set; } = Array.Empty<ContentV2.BaseContent>();

    [JsonPropertyName("dismissible")]
    public bool Dismissible { get; set; } = false;

    [JsonPropertyName("trusted")]
    public bool Trusted { get; set; } = false;

    // Expiry time
    [JsonPropertyName("expiry")]
    [JsonConverter(typeof(NcExpiryTimeConverter))]
    public DateTime Expiry { get; set; } = DateTime.MaxValue;

    [JsonPropertyName("breached_email")]
    public string BreachedEmail { get; set; }

    [JsonPropertyName("affected_machines")]
    public string[] AffectedMachines { get; set; } = Array.Empty<string>();

    [JsonPropertyName("cta")]
    public string Cta { get; set; }

    [JsonPropertyName("url")]
    public string Url { get; set; }

    /// <summary>
    /// The dots are part of one literal key, not a nested path, so the JSON must contain a property
    /// named exactly member.name.
    /// </summary>
    [JsonPropertyName("member.name")]
    public string MemberName { get; set; }

    [JsonPropertyName("device.name")]
    public string DeviceName { get; set; }

    [JsonPropertyName("event.time")]
    public string EventTime { get; set; }
}
