/*
 * Defines the JSON request body for push subscription changes, made of a required array of
 * attribute entries.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Misc;

namespace BrareVan.BrazeWrapper.Models.Requests;

internal record PushSubscriptionRequestPayload : BaseSdkRequestPayload
{
    /// <summary>
    /// The array is init-only, but its elements can still be replaced.
    /// </summary>
    [JsonPropertyName("attributes")]
    public required PushSubscriptionAttributePayload[] Attributes { get; init; }
}
