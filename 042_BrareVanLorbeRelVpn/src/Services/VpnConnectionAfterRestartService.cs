using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// When the service has started again and the user's last intent was to be connected, the
/// connection is restored (unless one is already up or on its way).
/// </summary>
internal class VpnConnectionAfterRestartService(
    IUserConnectionIntentSetting intentSetting,
    IVpnConnectionStateService stateService,
    IVpnConnectionRestoreService restoreService) : IVpnConnectionAfterRestartService
{
    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
    {
        if (e.Status != ServiceStatus.Started || stateService.VpnState != VpnState.Disconnected
            || !await intentSetting.GetLastUserIntentWasToConnect().ConfigureAwait(false))
        {
            return;
        }

        await restoreService.RestoreLastConnectionAsync(cancellationToken).ConfigureAwait(false);
    }
}
