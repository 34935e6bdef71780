/*
 * Holds default timeouts in seconds: 10 to notify and 60 to disconnect.
 */
namespace BrareVan.Nat.Mapping;

internal static class SettingsDefaults
{
    public const int SecondsToNotifyClientDisconnect = 10;

    public const int SecondsDisconnect = 60;
}
