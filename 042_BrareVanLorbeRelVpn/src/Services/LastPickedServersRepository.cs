using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// The last server a connection was made to and the backup servers to rotate through; the next
/// server is the next backup, or the last picked one when no backup is left.
/// </summary>
internal class LastPickedServersRepository : ILastPickedServersRepository
{
    private readonly object _lock = new();
    private Queue<ServerDescription> _backupServers = new();
    private ServerDescription? _lastPickedServer;

    public void SetLastPickedServer(ServerDescription lastPickedServer)
    {
        lock (_lock) _lastPickedServer = lastPickedServer;
    }

    public Task<ServerDescription> GetLastPickedServer()
    {
        lock (_lock) return Task.FromResult(_lastPickedServer!);
    }

    public Task<int> GetBackupServersCount()
    {
        lock (_lock) return Task.FromResult(_backupServers.Count);
    }

    public void SetBackupServers(ServerDescription[] backupServers)
    {
        lock (_lock) _backupServers = new Queue<ServerDescription>(backupServers);
    }

    public Task<ServerDescription> GetNextServer()
    {
        lock (_lock)
        {
            if (_backupServers.TryDequeue(out var next))
            {
                _lastPickedServer = next;
            }

            return Task.FromResult(_lastPickedServer!);
        }
    }
}
