/*
 * One page of a modal: its identifier, its display metadata and its content elements in array
 * order.
 */
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages;

public record Page
{
    public required string PageId { get; init; }
    public required ModalMetadata Metadata { get; init; }
    public required ContentElement[] Elements { get; init; }
}
