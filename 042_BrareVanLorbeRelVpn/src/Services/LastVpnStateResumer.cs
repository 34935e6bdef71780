using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>Brings the VPN back to what the user last wanted, after a service restart or once a user is signed in with the service ready.</summary>
internal class LastVpnStateResumer(IVpnConnectionAfterRestartService afterRestartService) : ILastVpnStateResumer
{
    public Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
        => afterRestartService.OnServiceStatusChanged(e, cancellationToken);

    public Task OnUserChanged(User user, bool isServiceReady, CancellationToken token)
        => isServiceReady
            ? afterRestartService.OnServiceStatusChanged(new ServiceStatusChangedArguments(ServiceStatus.Started), token)
            : Task.CompletedTask;
}
