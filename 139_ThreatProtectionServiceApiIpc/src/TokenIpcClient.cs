/*
 * Gets an access token through a pipe caller for ITokenIpc. The constructor resolves the caller
 * once, and each GetAccessToken call forwards the request through it.
 */
using BrareVan.Communication.Pipes.Discovery;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc;
using ThreatProtectionService.Core.Interfaces.Token;

namespace ThreatProtectionService.Api.Ipc;

public class TokenIpcClient : ITokenIpcClient
{
    private readonly IPipeCaller<ITokenIpc> _client;

    public TokenIpcClient(IPipeDiscovery pipeDiscovery)
    {
        _client = pipeDiscovery.GetCaller<ITokenIpc>();
    }

    public async Task<string> GetAccessToken(CancellationToken ct)
    {
        // The result of InvokeFirstOrDefault is returned without checks, and the cancellation
        // token goes straight to the pipe call.
        return await _client.InvokeFirstOrDefault<string>(
            c => c.GetAccessToken(),
            null,
            ct);
    }
}
