/*
 * Handles the restart-after-update request. It first marks a restart as requested, then calls
 * IServiceRestarter.Restart and returns its boolean result in an already completed task.
 */
using System.Threading.Tasks;
using LorbeRel.ServiceProxy.Restart;
using LorbeRel.Service.RestartOnDemand;
using Restarter.Client;

namespace LorbeRel.Service.Restart;

public sealed partial class WinServiceRestartGrpc : IRestartGrpc
{
    private readonly IServiceRestarter _serviceRestarter;
    private readonly IServiceRestartOnDemand _serviceRestartOnDemand;

    public WinServiceRestartGrpc(IServiceRestarter serviceRestarter, IServiceRestartOnDemand serviceRestartOnDemand)
    {
        _serviceRestarter = serviceRestarter;
        _serviceRestartOnDemand = serviceRestartOnDemand;
    }

    public Task<bool> RestartAfterUpdate()
    {
        // The flag is set before Restart runs, and it stays set even if Restart returns false.
        _serviceRestartOnDemand.RequestRestart();

        return Task.FromResult(_serviceRestarter.Restart());
    }
}
