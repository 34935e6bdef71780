/*
 * Offers a Stop command for the service manager through a named-pipe caller obtained from pipe
 * discovery.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using ThreatProtection.Contracts.Ipc;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients.Ipc;

internal sealed class WinServiceManagerIpcClient : IWinServiceManagerIpcClient
{
    private readonly ILogger _log;
    private readonly IPipeCaller<IWinServiceManagerIpc> _client;

    public WinServiceManagerIpcClient(IPipeDiscovery pipeDiscovery, ILoggerFactory loggerFactory)
    {
        _log = loggerFactory.CreateLogger(nameof(ThreatProtection));
        _client = pipeDiscovery.GetCaller<IWinServiceManagerIpc>();
    }

    public Task Stop()
    {
        // The call goes through the TpIpcTask helper, which receives this class's logger, created
        // under the ThreatProtection category.
        return _client.TpIpcTask(c => c.Stop(), _log);
    }
}
