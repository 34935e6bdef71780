/*
 * Empty record, so all of its instances compare equal to each other.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

public record GetVpnCurrentConnectionState;
