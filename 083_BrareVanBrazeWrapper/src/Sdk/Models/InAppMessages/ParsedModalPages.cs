/*
 * Modal pages together with the id of the active page.
 */
using System.Linq;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages;

public record ParsedModalPages
{
    public required Page[] Pages { get; init; }
    public required string ActivePageId { get; init; }

    /// <summary>
    /// Throws unless exactly one page matches, and rescans the pages on each access.
    /// </summary>
    public Page ActivePage => Pages.Single(p => p.PageId == ActivePageId);
}
