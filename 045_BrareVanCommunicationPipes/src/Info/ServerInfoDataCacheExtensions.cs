/*
 * Checks whether a pipe's cached server information lists a given type under a named type set.
 */
using BrareVan.ErrorDrain.Types;
using System.Threading.Tasks;
using System.Threading;

namespace BrareVan.Communication.Pipes.Info;

public static class ServerInfoDataCacheExtensions
{
    public static async Task<bool> Contains(this IServerInfoDataCache cache, string typeSetName, TypeInformation type, PipePublicName name, CancellationToken ct)
    {
        var value = await cache.Get(name, ct).ConfigureAwait(false);
        // A null entry, such as one left by a failed fetch, yields false.
        return value != null && value.ContainsTypeInSetName(typeSetName, type);
    }
}
