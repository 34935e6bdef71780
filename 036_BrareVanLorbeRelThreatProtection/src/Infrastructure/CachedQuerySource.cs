/*
 * Decorates an IQuerySource so that requests marked ICacheResponse are answered from a
 * three-second in-memory cache, while all other requests go straight to the wrapped source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Infrastructure;

internal class CachedQuerySource : IQuerySource
{
    private static readonly TimeSpan _expirationDuration = TimeSpan.FromSeconds(3);

    private readonly IQuerySource _decorated;
    private readonly Cache _cache;

    public CachedQuerySource(IQuerySource decorated)
    {
        _decorated = decorated;
        _cache = new Cache("PubSub");
    }

    public async Task<TResponse> Query<TResponse>(IQueryRequest<TResponse> eventData, CancellationToken ct = default)
    {
        if (eventData is not ICacheResponse)
        {
            return await _decorated.Query(eventData, ct).ConfigureAwait(false);
        }

        // The key is the request's type name alone, so two requests of the same type with
        // different contents share one cached response until it expires.
        var eventName = eventData.GetType().FullName!;

        var cachedResponse = _cache.GetValue<object>(eventName);

        // A null response is never cached, so such queries always reach the service.
        if (cachedResponse is TResponse cachedValue)
        {
            return cachedValue;
        }

        var response = await _decorated.Query(eventData, ct).ConfigureAwait(false);

        if (response is not null)
        {
            // Expiry is absolute: a response stored at time t is served until t plus three
            // seconds, however often it is read in between.
            _cache.AddValue(eventName, response, DateTimeOffset.UtcNow.Add(_expirationDuration));
        }

        return response;
    }
}
