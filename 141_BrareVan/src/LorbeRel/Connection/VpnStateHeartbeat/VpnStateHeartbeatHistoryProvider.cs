/*
 * Serves the stored heartbeat history as DTOs, both directly and as the reply to
 * VpnStateHeartbeatsQuery over the pipe query system. The handler is registered before startup and
 * unregistered on dispose.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Messages;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage.Data;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat;

/// <summary>
/// Exposes the persisted VPN state heartbeat history over the pipe event system.
/// </summary>
internal sealed class VpnStateHeartbeatHistoryProvider(
    IVpnStateHeartbeatRepository heartbeatRepository,
    IQuery query)
    : IVpnStateHeartbeatHistoryProvider, IBeforeStartup, IDisposable
{
    public Task OnBeforeStartup()
    {
        // The handler reads the repository synchronously on each query and wraps the array in a
        // completed task.
        query.TryRegister<VpnStateHeartbeatsQuery, VpnStateHeartbeatDto[]>(
            _ => Task.FromResult(GetHeartbeatHistory()));
        return Task.CompletedTask;
    }

    public VpnStateHeartbeatDto[] GetHeartbeatHistory()
    {
        return heartbeatRepository.GetHeartbeatHistory().MapArray();
    }

    public VpnStateHeartbeatDto? GetLastHeartbeat()
    {
        // Null when nothing has been stored or the read failed.
        return heartbeatRepository.GetLastHeartbeat()?.Map();
    }

    public void Dispose()
    {
        // Removes the query handler registered in OnBeforeStartup.
        query.Unregister<VpnStateHeartbeatsQuery, VpnStateHeartbeatDto[]>();
    }
}
