using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>Connects again with the parameters of the last connection, or quick-connects when there was none.</summary>
internal class VpnConnectionRestoreService(IVpnConnectionController controller, IVpnConnectionStateService stateService)
    : IVpnConnectionRestoreService
{
    public async Task RestoreLastConnectionAsync(CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        if (stateService.ConnectionParameters?.Clone() is UiConnectParameters last)
        {
            last.Retry = false;
            await controller.Connect(last).ConfigureAwait(false);
            return;
        }

        await controller.QuickConnectAsync(nameof(VpnConnectionRestoreService)).ConfigureAwait(false);
    }
}
