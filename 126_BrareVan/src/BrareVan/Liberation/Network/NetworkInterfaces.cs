/*
 * Turns the IPv6 binding (ms_tcpip6) on and off on network adapters by running NetAdapter
 * PowerShell cmdlets in a shared runspace. DisableIPv6 records the names of every adapter it
 * switches off, and EnableIPv6 switches back on only those names and then clears the record.
 * RefreshIPv6State flips one adapter's binding twice, so the adapter ends in the state it started
 * in. Exceptions other than NetworkException are wrapped in a NetworkException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.PowerShell;
using Container = BrareVan.Liberation.OS.Devices.LorbeRelAdapterIdentifier;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.Liberation.Network;

public class NetworkInterfaces : INetworkInterfaces
{
    /// <summary>
    /// Every PowerShell call in this class runs in this runspace.
    /// </summary>
    private Runspace _powerShellRunspace;
    /// <summary>
    /// Names stay recorded across repeated DisableIPv6 calls until EnableIPv6 clears them; the set
    /// keeps each name only once.
    /// </summary>
    private readonly HashSet<string> _ipv6DisabledInterfaces;
    private readonly INetworkInterfaceRepository _interfaceRepository;

    public NetworkInterfaces(INetworkInterfaceRepository interfaceRepository)
    {
        // Until Initialize runs, calls use the thread's default runspace.
        _powerShellRunspace = Runspace.DefaultRunspace;
        _ipv6DisabledInterfaces = new HashSet<string>();

        _interfaceRepository = interfaceRepository;
    }

    public void EnableIPv6()
    {
        ToggleIPv6(true);
    }

    public void DisableIPv6()
    {
        ToggleIPv6(false);
    }

    public void Initialize()
    {
        // Builds a runspace with the RemoteSigned policy and the NetAdapter module imported, then
        // replaces the current runspace with it.
        var sessionState = InitialSessionState.CreateDefault2();
        sessionState.ExecutionPolicy = ExecutionPolicy.RemoteSigned;
        sessionState.ImportPSModule(new[] { "NetAdapter" });
        _powerShellRunspace = RunspaceFactory.CreateRunspace(sessionState);
        _powerShellRunspace.Open();
    }

    public void RefreshIPv6State(string interfaceDescription)
    {
        try
        {
            var networkInterfaceWithDescription = GetNetworkInterfaceNameFromDescription(interfaceDescription);
            var isEnabled = NetworkInterfaceIPv6Enabled(networkInterfaceWithDescription);
            var interfaceNames = new List<string> { networkInterfaceWithDescription };

            // For example, an enabled adapter is disabled and then re-enabled; a disabled one is
            // enabled and then disabled again.
            if (isEnabled)
            {
                SetIPv6OnInterfacesUsingPowerShell(interfaceNames, false);
                SetIPv6OnInterfacesUsingPowerShell(interfaceNames, true);
            }
            else
            {
                SetIPv6OnInterfacesUsingPowerShell(interfaceNames, true);
                SetIPv6OnInterfacesUsingPowerShell(interfaceNames, false);
            }
        }
        catch (NetworkException ex)
        {
            throw;
        }
        catch (Exception e)
        {
            throw new NetworkException("Failed to toggle IPv6", e);
        }
    }

    private string GetNetworkInterfaceNameFromDescription(string interfaceDescription)
    {
        using var powerShell = PowerShell.Create();
        powerShell.Runspace = _powerShellRunspace;
        // The trailing "*" turns the description into a prefix match. Only the first adapter found
        // is used, and finding none throws, which the caller wraps as NetworkException.
        return powerShell.AddScript("param($description) (Get-NetAdapter -InterfaceDescription \"$description*\").Name")
            .AddParameter("description", interfaceDescription)
            .Invoke<string>()[0];
    }

    private bool NetworkInterfaceIPv6Enabled(string interfaceName)
    {
        using var powerShell = PowerShell.Create();
        powerShell.Runspace = _powerShellRunspace;
        // An output that is not "True" or "False" leaves isEnabled false, so the adapter is then
        // handled as disabled.
        bool.TryParse(
            powerShell.AddScript("param($name) (Get-NetAdapterBinding -Name $name -ComponentID ms_tcpip6).Enabled")
                .AddParameter("name", interfaceName)
                .Invoke<string>()[0], out var isEnabled);
        return isEnabled;
    }

    private void ToggleIPv6(bool enable)
    {
        try
        {
            if (enable)
            {
                SetIPv6OnInterfacesUsingPowerShell(_ipv6DisabledInterfaces, true);
                _ipv6DisabledInterfaces.Clear();
            }
            else
            {
                // Extra information:
                // Why can't we disable all interfaces in one call?
                // We can. But VPN drops if all non-link-local prefixes are removed (disabled).
                var interfaces = GetActiveIPv6Interfaces();
                // Pairs are distinct by name and link-local flag, so an adapter with both
                // link-local and global IPv6 addresses appears twice here. The set stores it once,
                // but the PowerShell call gets both copies.
                var currentlyActiveIpv6Interfaces = Array.ConvertAll(interfaces, i => i.name);

                foreach (var currentlyActiveIpv6Interface in currentlyActiveIpv6Interfaces)
                {
                    _ipv6DisabledInterfaces.Add(currentlyActiveIpv6Interface);
                }

                // When every active address is link-local, disabling runs on a background task
                // that is not awaited. Otherwise it runs inline, and its errors reach the catch
                // blocks below. All returns true for an empty array, but the task then exits early
                // on the empty list.
                if (interfaces.All(i => i.isLinkLocal))
                {
                    Task.Run(() =>
                    {
                        SetIPv6OnInterfacesUsingPowerShell(currentlyActiveIpv6Interfaces, false);
                    }).SafeIgnore();
                }
                else
                {
                    SetIPv6OnInterfacesUsingPowerShell(currentlyActiveIpv6Interfaces, false);
                }
            }
        }
        catch (NetworkException ex)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new NetworkException("Failed to toggle IPv6", ex);
        }
    }

    private (string name, bool isLinkLocal)[] GetActiveIPv6Interfaces()
    {
        // Keeps interfaces that are up, support IPv6, are not loopback and are not LorbeRel
        // adapters, and yields one (name, isLinkLocal) pair per IPv6 unicast address.
        var interfaces = _interfaceRepository.NetworkInterfaces
            .Where(iface =>
                iface.Supports(NetworkInterfaceComponent.IPv6) &&
                iface.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                iface.OperationalStatus == OperationalStatus.Up &&
                // Assuming that some LorbeRel adapter already has multiple prefixes (of length <128)
                // and we don't want to be touching those.
                !Container.IsLorbeRelAdapter(iface))
            .SelectMany(iface => iface.GetIPProperties().UnicastAddresses,
                (iface, address) => new { Interface = iface, Address = address.Address })
            .Where(pair => pair.Address.AddressFamily == AddressFamily.InterNetworkV6)
            .Select(pair => (pair.Interface.Name, pair.Address.IsIPv6LinkLocal));

        return interfaces.Distinct().ToArray();
    }

    private void SetIPv6OnInterfacesUsingPowerShell(ICollection<string> interfaces, bool enable)
    {
        // An empty or null list starts no PowerShell pipeline at all.
        if (interfaces is null || interfaces.Count == 0)
        {
            return;
        }

        using var powerShell = PowerShell.Create();
        powerShell.Runspace = _powerShellRunspace;
        // All names go to a single Set-NetAdapterBinding call.
        powerShell.AddScript(
                "param($names, $enabled) Set-NetAdapterBinding -Name $names -ComponentID ms_tcpip6 -Enabled $enabled")
            .AddParameter("names", interfaces.ToArray())
            .AddParameter("enabled", enable);
        powerShell.Invoke();
    }
}
