using System.Text.Json;

namespace BrareVan.BrazeWrapper.Sdk.Models;

using System;
using System.Collections.Generic;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents a content card with various properties such as title, description, links, images, and metadata.
/// </summary>
public sealed record ContentCard
{
    /// <summary>
    /// Gets the unique identifier of the content card.
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Gets the type of the content card.
    /// </summary>
    public required ContentCardType Type { get; init; }

    /// <summary>
    /// Gets the title of the content card.
    /// </summary>
    public required string Title { get; init; }

    /// <summary>
    /// Gets the description of the content card.
    /// </summary>
    public required string Description { get; init; }

    /// <summary>
    /// Gets the link text of the content card.
    /// </summary>
    public required string LinkText { get; init; }

    /// <summary>
    /// Gets the link URL of the content card.
    /// </summary>
    public Uri? Link { get; init; }

    /// <summary>
    /// Gets the image URL of the content card.
    /// </summary>
    public Uri? Image { get; init; }

    /// <summary>
    /// Gets the aspect ratio of the content card.
    /// </summary>
    public required double AspectRatio { get; init; }

    /// <summary>
    /// Gets the viewed status of the content card.
    /// </summary>
    public bool Viewed { get; internal set; }

    /// <summary>
    /// Gets the removed status of the content card.
    /// </summary>
    public required bool Removed { get; init; }

    /// <summary>
    /// Gets the pinned status of the content card.
    /// </summary>
    public required bool Pinned { get; init; }

    /// <summary>
    /// Gets the clicked status of the content card.
    /// </summary>
    public required bool Clicked { get; init; }

    /// <summary>
    /// Gets the creation date and time of the content card.
    /// </summary>
    public required DateTimeOffset CreatedAt { get; init; }

    /// <summary>
    /// Gets the expiration date and time of the content card, if applicable.
    /// </summary>
    public DateTimeOffset? ExpiresAt { get; init; }

    /// <summary>
    /// Gets the extras associated with the content card.
    /// </summary>
    public required Dictionary<string, JsonElement> Extras { get; init; }

    /// <summary>
    /// Gets or sets the event service for the content card.
    /// </summary>
    internal IEventService? EventService { get; set; }

    /// <summary>
    /// Gets a value indicating whether this content card is a test card.
    /// </summary>
    /// <remarks>
    /// A test card is typically used for testing purposes and may have different behavior or characteristics
    /// compared to a regular content card.
    /// </remarks>
    public bool TestCard { get; internal set; } = false;
}
