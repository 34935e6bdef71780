/*
 * A reconnect request with no data, so every instance compares equal to every other.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

public record VpnReconnect;
