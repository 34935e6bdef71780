/*
 * Exposes one fixed UTC timestamp, built from a raw tick count, for internal use.
 */
namespace BrareVan.LorbeRel.Vpn.Notifications.Contracts;

internal static class BuildInfo
{
    internal static readonly System.DateTime BuildDateUtc = new System.DateTime(
        ticks: 639130691243125718L, 
        kind: System.DateTimeKind.Utc);
}
