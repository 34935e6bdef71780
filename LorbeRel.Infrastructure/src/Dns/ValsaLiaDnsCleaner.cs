using System.Net.NetworkInformation;
using System.Net.Sockets;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Dns;

/// <summary>
/// Removes the DNS servers written on the ValsaLia adapter, so that no VPN DNS stays behind.
/// </summary>
public class ValsaLiaDnsCleaner : IValsaLiaDnsCleaner
{
    private readonly INetworkManagement _networkManagement;
    private readonly ILogger<ValsaLiaDnsCleaner> _logger;

    public ValsaLiaDnsCleaner(INetworkManagement networkManagement, ILogger<ValsaLiaDnsCleaner> logger)
    {
        _networkManagement = networkManagement;
        _logger = logger;
    }

    public async Task ClearDns(Func<Task<uint>> getDeviceIndex)
    {
        var deviceIndex = await getDeviceIndex().ConfigureAwait(false);
        var result = await _networkManagement.ClearDns(deviceIndex).ConfigureAwait(false);
        if (!result.IsSuccess)
            _logger.LogWarning("Clearing DNS on adapter {Index} failed", deviceIndex);
    }

    /// <summary>
    /// Clears only when the adapter still holds an IPv4 DNS server.
    /// </summary>
    public async Task ClearDnsIfIpv4Set(Func<Task<uint>> getDeviceIndex)
    {
        var deviceIndex = await getDeviceIndex().ConfigureAwait(false);
        var adapter = NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(i => i.Supports(NetworkInterfaceComponent.IPv4) && i.GetIPProperties().GetIPv4Properties()?.Index == deviceIndex);
        if (adapter?.GetIPProperties().DnsAddresses.Any(a => a.AddressFamily == AddressFamily.InterNetwork) == true)
            await ClearDns(() => Task.FromResult(deviceIndex)).ConfigureAwait(false);
    }
}
