/*
 * Empty class; unlike the records, its instances compare by reference.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public class GetVpnConnectionProtocol
{
}
