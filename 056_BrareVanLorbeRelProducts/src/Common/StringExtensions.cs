/*
 * Sets one query parameter on a URL and returns the rebuilt absolute URL.
 */
using System;
using System.Collections.Specialized;
using System.Web;

namespace BrareVan.LorbeRel.Products.Common;

internal static class StringExtensions
{
    internal static string AddQueryParameter(this string url, string name, string value)
    {
        UriBuilder uriBuilder = new UriBuilder(url);
        NameValueCollection query = HttpUtility.ParseQueryString(uriBuilder.Query);

        // Assigning through the indexer replaces an existing value of the same name instead of
        // adding a duplicate.
        query[name] = value;
        uriBuilder.Query = query.ToString();

        return uriBuilder.Uri.ToString();
    }
}
