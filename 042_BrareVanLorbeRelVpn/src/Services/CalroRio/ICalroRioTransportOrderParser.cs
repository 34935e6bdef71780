/*
 * Contract that yields the CalroRio transport order as an array of VPN protocols.
 */
namespace BrareVan.LorbeRel.Vpn.Services.CalroRio;

using global::LorbeRel.Core.Models.Vpn;

internal interface ICalroRioTransportOrderParser
{
    VpnProtocol[] GetTransportOrder();
}
