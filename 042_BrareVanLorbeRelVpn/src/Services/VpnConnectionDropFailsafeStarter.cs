/*
 * After application startup, creates a periodic task that runs the connection-drop failsafe check
 * every five seconds. The task's cancellation token is passed through to the check.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Services;

public class VpnConnectionDropFailsafeStarter : IAfterStartup
{
    private readonly IPeriodicTaskFactory _periodicTaskFactory;
    private readonly IVpnConnectionDropFailsafe _vpnConnectionDropFailsafe;
    private readonly TimeSpan _periodicDropCheckInterval;
    private IPeriodicTask? _periodicTask;

    public VpnConnectionDropFailsafeStarter(
        IPeriodicTaskFactory periodicTaskFactory,
        IVpnConnectionDropFailsafe vpnConnectionDropFailsafe)
    {
        _periodicTaskFactory = periodicTaskFactory;
        _vpnConnectionDropFailsafe = vpnConnectionDropFailsafe;
        // The failsafe acts only on its second consecutive detection, so a restore needs at least
        // two ticks of this interval.
        _periodicDropCheckInterval = TimeSpan.FromSeconds(5);
    }

    public Task OnAfterStartup()
    {
        // The task is kept in a field so the started periodic task stays referenced by this
        // object.
        _periodicTask = _periodicTaskFactory.Create(_periodicDropCheckInterval);

        _periodicTask.Start(
            async ct =>
            {
                await _vpnConnectionDropFailsafe.CheckUnexpectedConnectionDrop(ct);
            },
            true);

        // Starting the periodic task needs no awaiting, so startup completes immediately.
        return Task.CompletedTask;
    }
}
