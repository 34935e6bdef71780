/*
 * Cache control contract whose asynchronous RemoveAll returns a map of server info keyed by public
 * pipe name.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Info
{
    public interface ICacheControlSource
    {
        public Task<IReadOnlyDictionary<PipePublicName, ServerInfoData>> RemoveAll(CancellationToken ct);
    }
}
