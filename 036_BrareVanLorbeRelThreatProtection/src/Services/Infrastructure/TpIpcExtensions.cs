using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Discovery;
using ThreatProtection.Contracts.Ipc.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

internal static class TpIpcExtensions
{
    /// <summary>
    /// Sends the call to the first pipe serving T. A pipe failure (already logged by the caller) or
    /// a reply that is not Successful is logged here and not thrown.
    /// </summary>
    public static async Task TpIpcTask<T>(this IPipeCaller<T> client, Func<T, Task<CommandResponseDto>> call, ILogger log)
        where T : class
    {
        var response = await client
            .InvokeFirstOrDefault(call, new CommandResponseDto { State = ResponseState.CommunicationError }, CancellationToken.None)
            .ConfigureAwait(false);
        if (response.State != ResponseState.Successful)
        {
            log.LogError("{Call} failed: {State} {Error}", typeof(T).Name, response.State, response.Error);
        }
    }
}
