/*
 * Creates the native resolver on the first GetResolver call and returns that same instance on
 * every later call. The lock means concurrent first calls create only one resolver and cannot race
 * a disposed check. The resolver's settings come from the options at creation time: one upstream
 * DoH provider, converted cache limits, and a connect timeout derived from the DoH timeout.
 */
namespace BrareVan.LorbeRel.JalnoTec.Internal;

using System;
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.JalnoTec.Configuration;
using uniffi.jalnotec;

/// <summary>
/// Lazily creates and owns one native resolver.
/// </summary>
internal sealed partial class JalnoTecResolverHandle : IDisposable
{
    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly INativeJalnoTec _native;
    private readonly object _resolverLock;
    private IJalnoTecResolve? _resolver;
    private bool _disposed;

    public JalnoTecResolverHandle(IOptionsMonitor<EncryptedDnsConfig> config, INativeJalnoTec native)
    {
        _config = config;
        _native = native;
        _resolverLock = new object();
    }

    public IJalnoTecResolve GetResolver()
    {
        lock (_resolverLock)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            // The options are read only when the resolver is created, so later option changes do
            // not reach an existing resolver.
            return _resolver ??= CreateResolver();
        }
    }

    private IJalnoTecResolve CreateResolver()
    {
        EncryptedDnsConfig config = _config.CurrentValue;
        DnsCacheSettings cacheSettings = new(
            config.DnsCacheMinTtl.ToNativeSeconds(),
            config.DnsCacheMaxTtl.ToNativeSeconds(),
            config.DnsCacheCapacity.ToNativePositive());
        List<DnsProviderConfig> upstreamDnsServers = [new DnsProviderConfig(config.DohProviderName, config.DohUrl, null)];
        TimeSpan dohTimeout = config.DohTimeout.ToPositive();
        // The connect timeout is half of the DoH timeout computed in ticks. For example, 4 seconds
        // gives 2 seconds, and that value is then passed through ToPositive.
        TimeSpan connectTimeout = System.TimeSpan.FromTicks(dohTimeout.Ticks / 2).ToPositive();
        Settings settings = new(cacheSettings, upstreamDnsServers, true, connectTimeout, dohTimeout);
        return _native.CreateResolver(settings);
    }
}
