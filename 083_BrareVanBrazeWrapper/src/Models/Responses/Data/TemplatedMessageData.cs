/*
 * Describes one templated in-app message as a JSON object that System.Text.Json reads and writes.
 * It has a trigger id and a template type that always carry a value, plus optional display, click
 * and styling settings. When an optional member is null, it is left out of the written JSON. Enum
 * and colour values pass through the converter named on each property.
 */
using System;
using System.Drawing;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Converters;
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Models.Responses.Data
{
    internal record TemplatedMessageData
    {
        /// <summary>
        /// Defaults to an empty string, so a response without trigger_id gives an empty id rather
        /// than null.
        /// </summary>
        [JsonPropertyName("trigger_id")]
        public string TriggerId { get; set; } = string.Empty;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.
        /// <summary>
        /// Unknown is kept when the type key is absent; the converter maps the JSON value to the
        /// enum.
        /// </summary>
        [JsonPropertyName("type")]
        [JsonConverter(typeof(InAppMessageTemplateTypeConverter))]
        public InAppMessageTemplateType Type { get; set; } = InAppMessageTemplateType.Unknown;

        [JsonPropertyName("message")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? Message { get; set; }

        [JsonPropertyName("open_target")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? OpenTarget { get; set; }

        [JsonPropertyName("message_close")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? MessageClose { get; set; }

        /// <summary>
        /// The key is asset_urls, but each entry is read as a System.Uri rather than kept as text.
        /// </summary>
        [JsonPropertyName("asset_urls")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Uri[]? AssetUris { get; set; }

        [JsonPropertyName("trusted")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public bool? Trusted { get; set; }

        /// <summary>
        /// Read and written through the click-action converter and dropped from output when null.
        /// </summary>
        [JsonPropertyName("click_action")]
        [JsonConverter(typeof(InAppMessageClickActionConverter))]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public InAppMessageClickAction? ClickAction { get; set; }

        /// <summary>
        /// Stored under the JSON key uri despite the property name Action.
        /// </summary>
        [JsonPropertyName("uri")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Uri? Action { get; set; }

        [JsonPropertyName("use_webview")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public bool? UseWebview { get; set; }

        [JsonPropertyName("text_align_message")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? TextAlignMessage { get; set; }

        /// <summary>
        /// The slide_from value is turned into a SlideMessageDirection by
        /// SlideUpMessageDirectionConverter.
        /// </summary>
        [JsonPropertyName("slide_from")]
        [JsonConverter(typeof(SlideUpMessageDirectionConverter))]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public SlideMessageDirection? SlideDirection { get; set; }

        [JsonPropertyName("image_url")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Uri? Image { get; set; }

        [JsonPropertyName("image_alt")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? ImageAltText { get; set; }

        [JsonPropertyName("language")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? Language { get; set; }

        /// <summary>
        /// Colours go through ColorIntegerConverter instead of the serializer's default handling of
        /// the Color struct; the background and text colours below do the same.
        /// </summary>
        [JsonPropertyName("close_btn_color")]
        [JsonConverter(typeof(ColorIntegerConverter))]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Color? CloseButtonColor { get; set; }

        [JsonPropertyName("bg_color")]
        [JsonConverter(typeof(ColorIntegerConverter))]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Color? BackgroundColor { get; set; }

        [JsonPropertyName("text_color")]
        [JsonConverter(typeof(ColorIntegerConverter))]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Color? TextColor { get; set; }
#pragma warning restore CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.
    }
}
