/*
 * Lowercase string names for the connected and connecting statuses.
 */
namespace BrareVan.LorbeRel.Connection.Telio.Management;

internal static class StatusNames
{
    public const string Connected = "connected";
    public const string Connecting = "connecting";
}
