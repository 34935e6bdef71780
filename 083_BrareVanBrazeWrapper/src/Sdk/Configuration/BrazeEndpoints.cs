/*
 * Relative API paths with no leading slash; Data and Template end with a slash and
 * ContentCardsSync does not.
 */
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Configuration;

internal static class BrazeEndpoints
{
    public const string ContentCardsSync = "api/v3/content_cards/sync";
    public const string Data = "api/v3/data/";
    public const string Template = "api/v3/template/";
}
