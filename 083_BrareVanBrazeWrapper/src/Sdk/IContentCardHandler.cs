using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Interface responsible for handling card payload processing, whether the message should be shown, and displaying
/// content card messages.
/// </summary>
/// <remarks>
/// This interface exists to encapsulate the content card handling logic handling fetching of content card data
/// and deciding displaying of said data in one place.
/// </remarks>
public interface IContentCardHandler
{
    /// <summary>
    /// Parse the payload of the received <see cref="ContentCard"/> and decides if it can be shown.
    /// </summary>
    Task Handle(ContentCard[] cards, CancellationToken ct);
}
