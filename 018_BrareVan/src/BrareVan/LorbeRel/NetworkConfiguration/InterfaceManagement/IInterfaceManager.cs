/*
 * Contract for per-interface settings: assigning an address by prefix length or by subnet mask,
 * turning off duplicate address detection and setting the MTU, each reporting an ErrorMessage.
 */
using System.Net;

using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;

public interface IInterfaceManager
{
    Task<ErrorMessage> SetIpAddressAsync(uint interfaceIndex, IPAddress address, uint prefix,
        CancellationToken ct = default);
    Task<ErrorMessage> SetIpAddressAsync(uint interfaceIndex, IPAddress address, IPAddress subnetMask,
        CancellationToken ct = default);
    ErrorMessage DisableDuplicateAddressDetection(uint interfaceIndex);
    ErrorMessage SetInterfaceMTU(uint interfaceIndex, uint mtu);
}
