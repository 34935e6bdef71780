/*
 * Contract that reacts to service status changes and user changes in order to resume the last VPN
 * state, with each call able to be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface ILastVpnStateResumer
{
    Task OnServiceStatusChanged(
        ServiceStatusChangedArguments e,
        CancellationToken cancellationToken);

    Task OnUserChanged(User user, bool isServiceReady, CancellationToken token);
}
