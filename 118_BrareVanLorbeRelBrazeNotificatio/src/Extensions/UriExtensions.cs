/*
 * Checks whether a URI's full string form starts with the deep-link protocol prefix, ignoring
 * case.
 */
using System;
using LorbeRel.Core.Common;

namespace BrareVan.LorbeRel.BrazeNotifications.Extensions;

internal static class UriExtensions
{
    public static bool IsDeepLink(this Uri url)
    {
        return url.ToString().StartsWith(Consts.DeepLinkProtocol, StringComparison.OrdinalIgnoreCase);
    }
}
