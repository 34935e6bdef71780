/*
 * Registers a handler for ExecuteNetworkFlushAndReset commands on the command target when
 * constructed, and removes it on Dispose. The handler calls PerformMinimalFlush synchronously and
 * returns a completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.Network;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

namespace LorbeRel.Service.NetworkAdapter;

public sealed class NetworkFlushAndResetService : IDisposable
{
    private readonly INetworkFlush _networkFlush;
    private readonly ICommandTarget _commandTarget;

    public NetworkFlushAndResetService(INetworkFlush networkFlush, ICommandTarget commandTarget)
    {
        _networkFlush = networkFlush;
        _commandTarget = commandTarget;

        // Registration happens in the constructor, so commands are handled only while an instance
        // exists and has not been disposed.
        commandTarget.Add<ExecuteNetworkFlushAndReset>(NetworkFlushAndResetCallback);
    }

    private Task NetworkFlushAndResetCallback(ExecuteNetworkFlushAndReset arg, CancellationToken ct)
    {
        _networkFlush.PerformMinimalFlush();
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _commandTarget.Remove<ExecuteNetworkFlushAndReset>();
    }
}
