/*
 * Contract that handles service status changes for reconnecting after a restart, with
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionAfterRestartService
{
    Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken);
}
