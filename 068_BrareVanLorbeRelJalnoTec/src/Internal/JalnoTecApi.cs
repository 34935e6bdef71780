/*
 * Bridges the resolver and connection interfaces to native records, converting IP addresses, ECH
 * data and ALPN lists in each direction. Resolves get their resolver from JalnoTecResolverHandle
 * on each call, with a provider config built from the current options. A config-change
 * subscription flushes the DNS cache only when DohUri changes. Dispose ends the subscription
 * before disposing the handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.JalnoTec.Configuration;

namespace BrareVan.LorbeRel.JalnoTec.Internal;
using uniffi.jalnotec;

internal sealed class JalnoTecApi : IJalnoTecApi, IDisposable
{
    private static readonly string[] _alpnProtocols = ["http/1.1"];

    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly INativeJalnoTec _native;
    private readonly JalnoTecResolverHandle _resolverHandle;
    private readonly IDisposable? _configChangeSubscription;
    private Uri? _dohUri;

    public JalnoTecApi(IOptionsMonitor<EncryptedDnsConfig> config, INativeJalnoTec native)
    {
        _config = config;
        _native = native;
        _resolverHandle = new JalnoTecResolverHandle(config, native);
        // The starting value is captured so the first change notification has something to compare
        // against.
        _dohUri = config.CurrentValue.DohUri;
        _configChangeSubscription = config.OnChange(OnConfigChanged);
    }

    public IReadOnlyList<IPAddress> ResolveIps(string hostName)
    {
        var resolver = _resolverHandle.GetResolver();
        var ipAddresses = resolver.ResolveIps(hostName, GetProviderConfig());
        var addresses = new List<IPAddress>(ipAddresses.addresses.Count);

        // Strings that do not parse as IP addresses are skipped, so the result can be shorter than
        // the native list.
        foreach (var value in ipAddresses.addresses.Select(address => address.value))
        {
            if (IPAddress.TryParse(value, out var parsed))
            {
                addresses.Add(parsed);
            }
        }

        return addresses;
    }

    public JalnoTecEchConfig? ResolveEchConfigs(string hostName)
    {
        var resolver = _resolverHandle.GetResolver();
        var echConfig = resolver.ResolveEchConfigs(hostName, GetProviderConfig());

        // A null from the native resolver means there is no ECH config. Otherwise the bytes are
        // copied into a new array.
        return echConfig is null ? null : new JalnoTecEchConfig(echConfig.data.ToArray());
    }

    public IJalnoTecConnection Connect(IPAddress ipAddress, ushort port, string hostName, JalnoTecEchConfig? echConfig, ulong timeoutMs)
    {
        var nativeEchConfig = echConfig is null
            ? null
            : new EchConfig(echConfig.Data.ToList());
        var socketConfig = new ConnectConfig(
            new IpAddress(ipAddress.ToString()),
            port,
            hostName,
            _alpnProtocols.ToList(),
            nativeEchConfig,
            timeoutMs);

        // Connections go straight to the native connect call and do not use the resolver handle.
        return new JalnoTecConnection(_native.Connect(socketConfig));
    }

    public void FlushDnsCache()
    {
        _resolverHandle.FlushDnsCache();
    }

    public void Dispose()
    {
        _configChangeSubscription?.Dispose();
        _resolverHandle.Dispose();
    }

    private DnsProviderConfig GetProviderConfig()
    {
        var config = _config.CurrentValue;
        // The config is rebuilt from CurrentValue on every resolve, so provider changes apply
        // without recreating the resolver.
        return new DnsProviderConfig(config.DohProviderName, config.DohUrl, null);
    }

    private void OnConfigChanged(EncryptedDnsConfig config)
    {
        // The static Equals copes with null on either side. A notification with an unchanged
        // DohUri leaves the cache alone.
        if (Equals(_dohUri, config.DohUri))
        {
            return;
        }

        _dohUri = config.DohUri;

        FlushDnsCache();
    }
}
