/*
 * Adds campaign tracking parameters to a promotion's call-to-action link.
 */
using System;
using System.Web;

namespace BrareVan.LorbeRel.Products.Services;

internal static class PromotionCtaUrlBuilder
{
    private const string Medium = "app";
    private const string Source = "lorberel-windows";

    public static string Build(Uri ctaLink, string pillar, string promotionIdentifier)
    {
        // Example: pillar "deals" and identifier "summer" give "deals-summer_card".
        var campaign = $"{pillar}-{promotionIdentifier}_card";

        var builder = new UriBuilder(ctaLink);
        var query = HttpUtility.ParseQueryString(string.Empty);
        query["utm_medium"] = Medium;
        query["utm_source"] = Source;
        query["utm_campaign"] = campaign;
        query["nm"] = Medium;
        query["ns"] = Source;
        query["nc"] = campaign;
        // Assigning Query replaces any query already on ctaLink; ToString of the parsed collection
        // URL-encodes the values.
        builder.Query = query.ToString();

        return builder.Uri.ToString();
    }
}
