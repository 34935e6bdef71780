using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.ServiceProxy.Settings;

namespace LorbeRel.Application.Services.Service;

/// <summary>
/// Pauses the service's app kill switch so that a disconnect the app asks for closes no apps; once the VPN is
/// disconnected the kill switch is resumed.
/// </summary>
public class KillSwitchSuspendService(IPipeDiscovery pipes) : IKillSwitchSuspendService, IEventHandler<VpnConnectionStateChanged>
{
    private readonly IPipeCaller<ISettingsGrpc> _service = pipes.GetCaller<ISettingsGrpc>();
    private int _paused;

    public async Task PauseForNextDisconnect()
    {
        await _service.InvokeFirst(c => c.PauseKillSwitch(), CancellationToken.None);
        Interlocked.Exchange(ref _paused, 1);
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken) =>
        notification.State.State == VpnState.Disconnected && Interlocked.Exchange(ref _paused, 0) == 1
            ? _service.InvokeFirst(c => c.UnpauseKillSwitch(), cancellationToken)
            : Task.CompletedTask;
}
