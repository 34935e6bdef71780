/*
 * Immutable push notification record with display text, optional icon, image and action links,
 * campaign and content card data, action buttons and extra JSON values, plus an internal event
 * service reference.
 */
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;

namespace BrareVan.BrazeWrapper.Sdk.Models;

public sealed record PushNotification
{
    public required string Title { get; init; }
    public required string Body { get; init; }
    public Uri? IconUrl { get; init; }
    public Uri? ImageUrl { get; init; }
    public required bool RequiresInteraction { get; init; }
    public Uri? ActionUrl { get; init; }
    public required string CampaignId { get; init; }
    public required Dictionary<string, JsonElement> ExtraData { get; init; }
    public required bool PushFetchTestTriggersKey { get; init; }
    public ContentCard? CardData { get; init; }
    public string? CardDataUserId { get; init; }
    public required PushActionButton[] ActionButtons { get; init; }
    /// <summary>
    /// Unlike the other members this has a setter, so internal code can assign it after the record
    /// is built.
    /// </summary>
    internal IEventService? EventService { get; set; }

    /// <summary>
    /// Copy constructor for with-expressions; it also copies the internal EventService, so a copy
    /// keeps the same service. ExtraData, ActionButtons and the other reference members are
    /// assigned, not cloned, so a copy shares them with the original.
    /// </summary>
    [SetsRequiredMembers]
    private PushNotification(PushNotification original)
    {
        Title = original.Title;
        Body = original.Body;
        IconUrl = original.IconUrl;
        ImageUrl = original.ImageUrl;
        RequiresInteraction = original.RequiresInteraction;
        ActionUrl = original.ActionUrl;
        CampaignId = original.CampaignId;
        ExtraData = original.ExtraData;
        PushFetchTestTriggersKey = original.PushFetchTestTriggersKey;
        CardData = original.CardData;
        CardDataUserId = original.CardDataUserId;
        ActionButtons = original.ActionButtons;
        EventService = original.EventService;
    }

    public PushNotification() { }
}
