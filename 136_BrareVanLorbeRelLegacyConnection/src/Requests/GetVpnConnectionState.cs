/*
 * Empty class with reference equality, where only its type conveys meaning.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public class GetVpnConnectionState
{
}
