/*
 * Client options: the pipe names to observe, the timeouts, and the cache fetch timeout.
 */
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.Pipes.Server;

namespace BrareVan.Communication.Pipes.Client;

public sealed class PipeClientSettings
{
    public PipePublicName[] PipeNamesObserved { get; set; } = [];
    public PipeTimeouts Timeouts { get; set; } = PipeTimeouts.DefaultClient;
    public TimeSpan CacheFetchTimeout { get; set; } = PipeStreamConfig.CacheFetchInfoTimeout;

    internal PipeClientSettings WithServer(PipeServerSettings settingsServer)
    {
        // Builds a new array with the server's public name appended, without filtering duplicates.
        PipeNamesObserved = [..PipeNamesObserved, settingsServer.ServerNamePublic];
        return this;
    }
}
