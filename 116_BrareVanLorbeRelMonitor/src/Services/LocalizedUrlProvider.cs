/*
 * Adds the process-wide default UI culture to an address as a lower-cased language query parameter
 * and keeps its other query values.
 */
using BrareVan.LorbeRel.Monitor.Interfaces;
using System;
using System.Web;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class LocalizedUrlProvider : ILocalizedUrlProvider
{
    public Uri Localize(Uri url)
    {
        var culture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture;
        if (culture is null)
        {
            // With no default UI culture set, the address is returned unchanged.
            return url;
        }

        var builder = new UriBuilder(url);
        var query = HttpUtility.ParseQueryString(builder.Query);
        // Overwrites any existing language value; e.g. culture en-US gives language=en-us.
        query["language"] = culture.Name.ToLowerInvariant();
        builder.Query = query.ToString();
        return builder.Uri;
    }
}
