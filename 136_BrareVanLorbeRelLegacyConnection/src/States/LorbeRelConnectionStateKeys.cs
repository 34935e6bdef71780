/*
 * Defines one constant key string for the last server id state entry.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.States;

public static class LorbeRelConnectionStateKeys
{
    public const string LastServerId = "app.connection.lastserverid";
}
