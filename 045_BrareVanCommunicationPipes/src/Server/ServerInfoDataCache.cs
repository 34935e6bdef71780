/*
 * Client-side cache of each server's ServerInfoData, keyed by the pipe's BaseName. Get checks a
 * process-local MemoryCache first and, on a miss, fetches the info through the client stream pool
 * if the pipe is available. Failures are logged by LogReturnNull and reported as null. Only
 * successful results are stored, with an absolute expiry taken from PipeStreamConfig. The
 * extension class builds type-membership checks on Get, so a missing or failing server simply
 * reads as "type not supported".
 */
#nullable enable
namespace BrareVan.Communication.Pipes.Server;

using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Factory;
using System.Collections.Specialized;
using System.Runtime.Caching;

public interface IServerInfoDataCache
{
    Task<ServerInfoData?> Get(PipePublicName pipeName, CancellationToken ct);
}

public class ServerInfoDataCache : IServerInfoDataCache
{
    readonly IClientStreamPool _pool;
    readonly ILogger<ServerInfoDataCache> _logger;
    readonly MemoryCache _cache;
    public ServerInfoDataCache(IClientStreamPool pool, ILogger<ServerInfoDataCache> logger)
    {
        _pool = pool;
        _logger = logger;
        // Named cache with an empty config collection; the final true tells MemoryCache to ignore
        // application config sections for this name.
        _cache = new("Pipes.ServerInfoData", new NameValueCollection(), true);
    }

    public async Task<ServerInfoData?> Get(PipePublicName pipeName, CancellationToken ct)
    {
        var cached = _cache.Get(pipeName.BaseName);
        if (cached != null)
        {
            // Only the Add below stores entries, and it only stores ServerInfoData, so this cast
            // yields the cached record on a hit.
            return cached as ServerInfoData;
        }
        // Skip the fetch for pipes that are not currently available; nothing is cached, so the
        // next call checks again.
        if (!pipeName.IsAvailable())
        {
            return null;
        }
        var fetched = await _pool.GetServerInfo(pipeName, ct).ConfigureAwait(false);
        var res = fetched.Unwrap(ex => LogReturnNull(ex, pipeName));
        // Null results are never cached, so an unreachable or failing server is retried on every
        // call rather than remembered as absent.
        if (res == null)
        {
            return null;
        }
        // Two concurrent misses can both fetch; MemoryCache.Add does not overwrite an existing
        // key, so the first stored result stays until its absolute expiry.
        _cache.Add(pipeName.BaseName, res, DateTimeOffset.UtcNow.Add(PipeStreamConfig.ServerInfoDataAbsoluteExpiration));
        return res;
    }

    /// <summary>
    /// Fallback for Unwrap that picks a log level by failure kind and always returns null.
    /// Server-side faults are logged as errors with the exception, read-write failures only at
    /// debug level, and other exceptions as errors by type name. When there is no exception, the
    /// connection never succeeded, and a warning is logged with the connect trail.
    /// </summary>
    private ServerInfoData? LogReturnNull(PipeOperationErrorInfo err, PipePublicName pipeName)
    {
        if (err.LastException is PipeServerException ex)
        {
            _logger.LogError(ex, "pipe '{PipeName}' failed on the server side fetching info", pipeName.BaseName);
        }
        else if (err.LastException is PipeOperationException pOpEx)
        {
            _logger.LogDebug(pOpEx, "pipe '{PipeName}' failed read-write on {ForeignInfo} due to '{ExceptionType}' (cancelled: {OperationCancelled} broken: {PipeBroken})",
                pipeName.BaseName,
                err.ForeignInfo,
                pOpEx.GetType().GetReadableName(),
                pOpEx.IsCancelled,
                pOpEx.IsPipeBroken
            );
        }
        else if (err.LastException != null)
        {
            _logger.LogError("pipe '{PipeName}' failed on {ForeignInfo}: {ExceptionType}",
                pipeName.BaseName,
                err.ForeignInfo,
                err.LastException.GetType().GetReadableName()
            );
        }
        else
        {
            _logger.LogWarning("pipe '{PipeName}' failed to connect when retrieving 'ServerInfoData': {ConnectTrail}",
                pipeName.BaseName,
                err.ConnectErrors.ToConnectErrorTrailString()
            );
        }
        return null;
    }
}

static class ServerInfoDataCacheExtensions
{
    /// <summary>
    /// Each helper returns false both when the server info cannot be obtained and when the type is
    /// absent from the matching set.
    /// </summary>
    public static async Task<bool> ContainsQueryableType(this IServerInfoDataCache cache, PipePublicName pipeName, TypeInformation typeInformation, CancellationToken ct)
    {
        var info = await cache.Get(pipeName, ct).ConfigureAwait(false);
        return info != null && info.ContainsQueryableType(typeInformation);
    }
    public static async Task<bool> ContainsEventType(this IServerInfoDataCache cache, PipePublicName pipeName, TypeInformation typeInformation, CancellationToken ct)
    {
        var info = await cache.Get(pipeName, ct).ConfigureAwait(false);
        return info != null && info.ContainsEventType(typeInformation);
    }
    public static async Task<bool> ContainsCommandType(this IServerInfoDataCache cache, PipePublicName pipeName, TypeInformation typeInformation, CancellationToken ct)
    {
        var info = await cache.Get(pipeName, ct).ConfigureAwait(false);
        return info != null && info.ContainsCommandType(typeInformation);
    }
    public static async Task<bool> ContainsServableType(this IServerInfoDataCache cache, PipePublicName pipeName, TypeInformation typeInformation, CancellationToken ct)
    {
        var info = await cache.Get(pipeName, ct).ConfigureAwait(false);
        return info != null && info.ContainsServableType(typeInformation);
    }
}
