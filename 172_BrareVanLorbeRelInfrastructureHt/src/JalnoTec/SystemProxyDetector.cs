using System;
using System.Collections.Concurrent;
using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http.JalnoTec;

internal sealed class SystemProxyDetector(TimeProvider timeProvider) : ISystemProxyDetector
{
    /// <summary>
    /// A host's answer is reused for five minutes, so a proxy change can take up to that long to
    /// show.
    /// </summary>
    private static readonly TimeSpan _cacheTtl = TimeSpan.FromMinutes(5);

    private readonly ConcurrentDictionary<string, Probe> _cache = new(StringComparer.OrdinalIgnoreCase);

    public bool IsProxied(string hostName)
    {
        var now = timeProvider.GetUtcNow();

        // Two callers missing the cache together may both probe; the later write wins, and both
        // results come from the same check.
        if (_cache.TryGetValue(hostName, out var cached) && (now - cached.TakenAt) < _cacheTtl)
        {
            return cached.IsProxied;
        }

        var isProxied = Detect(hostName);
        // The timestamp is taken before the probe, so a slow probe does not extend the entry's
        // life.
        _cache[hostName] = new Probe(isProxied, now);
        return isProxied;
    }

    // Asks HttpClient.DefaultProxy for the host. When no answer can be had at all, the host
    // is treated as proxied, so the classic resolver stays in place.
    private static bool Detect(string hostName)
    {
        try
        {
            // Built as https with a trailing slash, so only the host varies between probes.
            var uri = new Uri("https://" + hostName + "/");

            var proxy = HttpClient.DefaultProxy.GetProxy(uri);
            // A non-null proxy address counts as proxied even if it would resolve to a direct
            // connection.
            return proxy is not null;
        }
        catch
        {
            return true;
        }
    }

    private readonly record struct Probe(bool IsProxied, DateTimeOffset TakenAt);
}
