/*
 * Declares a cancellable asynchronous synchronization of dedicated IP data.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

internal interface IUserDedicatedIPDataSyncronizer
{
    Task SyncronizeDedicatedIPData(CancellationToken ct);
}
