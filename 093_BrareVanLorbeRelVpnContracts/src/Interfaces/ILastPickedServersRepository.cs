/*
 * Contract that stores the last picked server and a list of backup servers. It sets them
 * synchronously, and reads them, the backup count and the next server asynchronously.
 */
using LorbeRel.Core.Models.Servers;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface ILastPickedServersRepository
{
    void SetLastPickedServer(ServerDescription lastPickedServer);
    Task<ServerDescription> GetLastPickedServer();

    Task<int> GetBackupServersCount();

    void SetBackupServers(ServerDescription[] backupServers);

    Task<ServerDescription> GetNextServer();
}
