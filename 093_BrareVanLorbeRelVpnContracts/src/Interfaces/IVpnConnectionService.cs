/*
 * Contract for connecting with prepared VpnConnectionSettings, disconnecting, reading connection
 * status, resetting session ids and reacting to service status changes. Both status calls leave
 * connection ids unchanged unless updateConnectionIDs is passed as true.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;
using BrareVan.LorbeRel.Vpn.Contracts.Models;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionService
{
    Task Connect(VpnConnectionSettings vpnConnectionSettings, CancellationToken ct = default);

    Task Disconnect();

    Task<VpnConnectionStatus> Status(bool updateConnectionIDs = false);

    Task<VpnConnectionStatus> GetConnectionStatus(bool updateConnectionIDs = false);

    Task ResetSessionIds();

    Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken ct);
}
