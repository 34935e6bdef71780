/*
 * Adds the process-wide default UI culture to a URL as a lowercase language query parameter,
 * keeping the other query keys.
 */
using System;
using System.Globalization;
using System.Web;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Interfaces;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Services;

internal class LocalizedUrlProvider : ILocalizedUrlProvider
{
    public Uri Localize(Uri url)
    {
        var culture = CultureInfo.DefaultThreadCurrentUICulture;
        // With no default UI culture set, the URL is returned unchanged.
        if (culture is null)
        {
            return url;
        }

        var uriBuilder = new UriBuilder(url);
        var existingKeys = HttpUtility.ParseQueryString(uriBuilder.Query);
        // The indexer replaces any existing language value rather than adding a second one; for
        // example, en-US becomes language=en-us.
        existingKeys["language"] = culture.Name.ToLowerInvariant();
        uriBuilder.Query = existingKeys.ToString();
        return uriBuilder.Uri;
    }
}
