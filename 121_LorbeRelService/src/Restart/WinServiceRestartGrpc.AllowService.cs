/*
 * Pipe-served restart endpoint: AllowService calls ServiceLifetime.AllowStopAfterUpdate and
 * completes synchronously.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using LorbeRel.ServiceProxy.Restart;

namespace LorbeRel.Service.Restart;

public sealed partial class WinServiceRestartGrpc : IServe<IRestartGrpc>, IRestartGrpc
{
    public async Task AllowService()
    {
        ServiceLifetime.AllowStopAfterUpdate();
        // Awaiting an already completed task returns at once; the method never yields.
        await Task.CompletedTask;
    }
}
