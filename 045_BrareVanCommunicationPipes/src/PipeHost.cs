using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes;

/// <summary>
/// Runs the registered pipe server in the background; Start returns once it accepts connections.
/// </summary>
public sealed class PipeHost(NamedPipeServer server, ILogger<PipeHost> logger)
{
    public async Task Start(CancellationToken token)
    {
        PipeTrace.Log.PipeHostStart(server.Name.BaseName);
        _ = Task.Run(() => server.ExecuteAsync(token), CancellationToken.None).ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                logger.LogError(t.Exception, "pipe '{PipeName}': server stopped with an error", server.Name.BaseName);
            }

            PipeTrace.Log.PipeHostStop();
        }, TaskScheduler.Default);
        await server.Hosted.WaitAsync(token).ConfigureAwait(false);
    }
}
