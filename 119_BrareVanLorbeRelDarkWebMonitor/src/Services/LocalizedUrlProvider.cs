/*
 * Sets or replaces a language query parameter on a URL from the name of the process-wide default
 * UI culture, lower-cased, so "en-US" becomes language=en-us while other parameters are kept. With
 * no default UI culture set, the URL is returned unchanged.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services
{
    internal class LocalizedUrlProvider : ILocalizedUrlProvider
    {
        public Uri Localize(Uri url)
        {
            // The process-wide default is used, not the calling thread's UI culture.
            var currentCulture = CultureInfo.DefaultThreadCurrentUICulture;
            if (currentCulture is null)
            {
                return url;
            }

            var builder = new UriBuilder(url);
            NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
            query["language"] = currentCulture.Name.ToLowerInvariant();
            builder.Query = query.ToString();
            return builder.Uri;
        }
    }
}
