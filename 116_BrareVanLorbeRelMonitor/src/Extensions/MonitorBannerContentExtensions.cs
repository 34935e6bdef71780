/*
 * Reports an error only when banner content is non-null and its State is Error; null content gives
 * false.
 */
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Extensions;

internal static class MonitorBannerContentExtensions
{
    public static bool HasError(this MonitorBannerContent? content)
    {
        return content is not null && content.State == MonitorStateKind.Error;
    }
}
