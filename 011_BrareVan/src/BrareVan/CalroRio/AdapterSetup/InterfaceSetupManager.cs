using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BrareVan.CalroRio.Models;
using Microsoft.Extensions.Logging;

namespace BrareVan.CalroRio.AdapterSetup;

/// <summary>
/// Gives the virtual adapter its address, DNS servers and the two half-default routes through it
/// (netsh), and takes the routes away again.
/// </summary>
internal sealed class InterfaceSetupManager : IInterfaceSetupManager
{
    private static readonly string[] _halfDefaultRoutes = ["0.0.0.0/1", "128.0.0.0/1"];
    private readonly ILogger<InterfaceSetupManager> _logger;

    public InterfaceSetupManager(ILogger<InterfaceSetupManager> logger)
    {
        _logger = logger;
    }

    public async Task Configure(uint interfaceIndex, WhisperConnectionRequest request)
    {
        if (request.IsDuplicateAddressDetectionDisabled)
        {
            await Netsh($"interface ipv4 set interface {interfaceIndex} dadtransmits=0").ConfigureAwait(false);
        }

        await Netsh($"interface ipv4 set address name={interfaceIndex} source=static address={request.InterfaceAddress} mask=255.255.255.255").ConfigureAwait(false);
        for (int i = 0; i < request.DnsHosts.Length; i++)
        {
            await Netsh(i == 0
                ? $"interface ipv4 set dnsservers name={interfaceIndex} source=static address={request.DnsHosts[i]} register=none validate=no"
                : $"interface ipv4 add dnsservers name={interfaceIndex} address={request.DnsHosts[i]} index={i + 1} validate=no").ConfigureAwait(false);
        }

        if (request.IsBlockingIpSettingFlowEnabled)
        {
            await WaitForAddress(interfaceIndex, request.InterfaceAddress).ConfigureAwait(false);
        }

        string nextHop = request.IsDefaultRouteNextHopOnLink ? "0.0.0.0" : request.InterfaceAddress;
        foreach (string prefix in _halfDefaultRoutes)
        {
            await Netsh($"interface ipv4 add route prefix={prefix} interface={interfaceIndex} nexthop={nextHop} store=active").ConfigureAwait(false);
        }
    }

    public async Task Clear(uint interfaceIndex)
    {
        foreach (string prefix in _halfDefaultRoutes)
        {
            await Netsh($"interface ipv4 delete route prefix={prefix} interface={interfaceIndex} store=active").ConfigureAwait(false);
        }
    }

    // Blocks until the adapter reports the address, for at most five seconds.
    private static async Task WaitForAddress(uint interfaceIndex, string address)
    {
        for (int attempt = 0; attempt < 50; attempt++)
        {
            bool assigned = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.Supports(NetworkInterfaceComponent.IPv4) && nic.GetIPProperties().GetIPv4Properties()?.Index == interfaceIndex)
                .Any(nic => nic.GetIPProperties().UnicastAddresses.Any(a => a.Address.ToString() == address));
            if (assigned)
            {
                return;
            }

            await Task.Delay(100).ConfigureAwait(false);
        }
    }

    private async Task Netsh(string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo("netsh", arguments) { CreateNoWindow = true, UseShellExecute = false, RedirectStandardOutput = true })
            ?? throw new InvalidOperationException("netsh did not start");
        string output = await process.StandardOutput.ReadToEndAsync().ConfigureAwait(false);
        await process.WaitForExitAsync().ConfigureAwait(false);
        if (process.ExitCode != 0)
        {
            _logger.LogWarning("netsh {arguments} exited with {exitCode}: {output}", arguments, process.ExitCode, output.Trim());
        }
    }
}
