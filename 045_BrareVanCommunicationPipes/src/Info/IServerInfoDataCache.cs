/*
 * Cache contract for server info per public pipe name: an asynchronous, cancellable Get and a
 * synchronous Remove.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Info
{
    public interface IServerInfoDataCache
    {
        Task<ServerInfoData> Get(PipePublicName pipeName, CancellationToken ct);

        ServerInfoData Remove(PipePublicName pipeName);
    }
}
