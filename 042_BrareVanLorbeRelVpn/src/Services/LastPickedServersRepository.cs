using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// The last server a connection was made to and the backup servers to rotate through; the next
/// server is the next backup, or the last picked one when no backup is left. These are the
/// servers the app knows (it keeps no full server list): a server is picked by id among them, and
/// a failing one is dropped from them.
/// </summary>
internal class LastPickedServersRepository : ILastPickedServersRepository, ICachedServers, IServerPicker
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

    public Task<IEnumerable<ServerDescription>> Servers()
    {
        lock (_lock) return Task.FromResult<IEnumerable<ServerDescription>>(_backupServers.Prepend(_lastPickedServer).OfType<ServerDescription>().ToList());
    }

    public async Task<ServerDescription?> GetServerById(int serverId) =>
        (await Servers().ConfigureAwait(false)).FirstOrDefault(s => s.ServerConnectRelatedInfo.Id == serverId);

    public Task RemoveServerFromCache(int serverId)
    {
        lock (_lock)
        {
            _backupServers = new Queue<ServerDescription>(_backupServers.Where(s => s.ServerConnectRelatedInfo.Id != serverId));
            if (_lastPickedServer?.ServerConnectRelatedInfo.Id == serverId)
            {
                _lastPickedServer = null;
            }
        }

        return Task.CompletedTask;
    }
}
