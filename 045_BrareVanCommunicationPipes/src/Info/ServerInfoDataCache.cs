/*
 * Keeps one expiring server-information entry per pipe name for clients, filled on demand through
 * the client stream pool. Get creates a pipe's entry on first use, with fresh and stale lifetimes
 * from PipeStreamConfig, and the entry decides when FetchServerInfo runs. Remove drops the entry
 * and returns whatever value it currently holds. Callers only ever see failures as null.
 */
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.Pipes.Trace;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Info;

public class ServerInfoDataCache : IServerInfoDataCache
{
    private readonly PipeClientSettings _settings;
    private readonly IClientStreamPool _pool;
    private readonly ILogger<ServerInfoDataCache> _logger;
    private readonly ConcurrentDictionary<PipePublicName, ExpiringValue<PipePublicName, ServerInfoData?>> _cache;

    public ServerInfoDataCache(
        PipeClientSettings settings,
        IClientStreamPool pool,
        ILogger<ServerInfoDataCache> logger)
    {
        _settings = settings;
        _pool = pool;
        _logger = logger;
        _cache = [];
    }

    public ServerInfoData? Remove(PipePublicName pipeName)
    {
        PipeTrace.Log.CacheInfoRemoveStart();
        _cache.TryRemove(pipeName, out var value);
        PipeTrace.Log.CacheInfoRemoveStop();
        return value?.GetCurrent();
    }

    public async Task<ServerInfoData?> Get(PipePublicName pipeName, CancellationToken ct)
    {
        PipeTrace.Log.CacheInfoGetStart();
        var value = await _cache
            .GetOrAdd(pipeName, new ExpiringValue<PipePublicName, ServerInfoData?>(
                pipeName,
                PipeStreamConfig.ServerInfoDataCacheTtl,
                PipeStreamConfig.ServerInfoDataCacheStaleTtl,
                FetchServerInfo))
            .GetValue(ct)
            .ConfigureAwait(false);
        PipeTrace.Log.CacheInfoGetStop();
        // A failed fetch comes back as null instead of being thrown, so callers treat it like
        // missing information.
        return value.GetValueOr(_ => null);
    }

    private async Task<Result<ServerInfoData?, Exception>> FetchServerInfo(PipePublicName pipeName, CancellationToken ct)
    {
        // The fetch is bounded by CacheFetchTimeout on top of the caller's token.
        using var cts = ct.WithTimeout(_settings.CacheFetchTimeout);

        // A pipe that is not hosted fails at once, without touching the pool.
        if (!pipeName.IsAvailable())
        {
            return new PipeNotFoundException(pipeName);
        }

        var result = await _pool
            .FetchServerInfo(pipeName, cts.Token)
            .ConfigureAwait(false);
        return result.SelectError<Exception>(err =>
        {
            // Only the caller's own token is checked, so errors caused by the caller cancelling
            // are not logged, while timeouts from CacheFetchTimeout still are.
            if (!ct.IsCancellationRequested)
            {
                err.Log(_logger);
            }

            return err.LastException;
        });
    }

    private sealed class PipeNotFoundException(PipePublicName pipeName) :
        Exception($"Pipe '{pipeName.BaseName}' not hosted.")
    { }
}
