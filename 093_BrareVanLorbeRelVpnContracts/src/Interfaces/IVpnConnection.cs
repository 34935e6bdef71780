/*
 * Contract for starting a VPN connection from optional connection info, with cancellation, and for
 * disconnecting it.
 */
using System.Threading;
using System.Threading.Tasks;

using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnection
{
    Task Disconnect();

    Task Connect(
        ConnectionRelatedInformation? connectionInfo,
        CancellationToken ct = default);
}
