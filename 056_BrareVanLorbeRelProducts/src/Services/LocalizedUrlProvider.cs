/*
 * Appends the default thread UI culture's name, lowercased, as a language query parameter; with no
 * default culture set, the URL comes back unchanged.
 */
using System;
using BrareVan.LorbeRel.Products.Common;

namespace BrareVan.LorbeRel.Products.Services;

internal class LocalizedUrlProvider : ILocalizedUrlProvider
{
    public string Localize(string url)
    {
        var culture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture;
        if (culture is null)
        {
            return url;
        }

        return url.AddQueryParameter("language", culture.Name.ToLowerInvariant());
    }
}
