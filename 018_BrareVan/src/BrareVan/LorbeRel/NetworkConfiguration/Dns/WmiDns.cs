/*
 * Reads and changes Windows network adapter settings through WMI and the registry. Adapters are
 * looked up in Win32_NetworkAdapter by their InterfaceIndex. DNS changes then go from that
 * adapter's Index to the matching Win32_NetworkAdapterConfiguration row and its
 * SetDNSServerSearchOrder method, while the registry route writes a NameServer value under a key
 * named by the adapter's GUID. Most failures come back as Result errors, empty arrays or a
 * fallback name rather than exceptions, but GetNetworkLuid and SetDnsViaRegistry let exceptions
 * through to their caller.
 */
using System.Text.Json.Serialization;
using System;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using Microsoft.Win32;

namespace BrareVan.LorbeRel.NetworkConfiguration.Dns;

/// <summary>
/// Flat snapshot of one Win32_NetworkAdapter object, serialized to JSON under the short names in
/// the attributes; the three flags are kept as 0 or 1 instead of bool.
/// </summary>
public class BriefWmiDeviceDescription
{
    [JsonPropertyName("index")]
    public int Index { get; set; }

    [JsonPropertyName("desc")]
    public string Description { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("netId")]
    public string? NetConnectionID { get; set; }

    [JsonPropertyName("enabled")]
    public int NetEnabled { get; set; }

    [JsonPropertyName("physical")]
    public int PhysicalAdapter { get; set; }

    [JsonPropertyName("installed")]
    public int Installed { get; set; }

    /// <summary>
    /// Reads each property through the wrapper: the bools become 1 for true and 0 for false via
    /// Convert.ToInt32, and the UInt32 InterfaceIndex is cast to int.
    /// </summary>
    public static BriefWmiDeviceDescription Build(WmiObjWrapper netObj)
        => new()
        {
            Index = (int)netObj.Uint32Key("InterfaceIndex"),
            Description = netObj.StringKey("Description"),
            Name = netObj.StringKey("Name"),
            NetConnectionID = netObj.StringKey("NetConnectionID"),
            NetEnabled = Convert.ToInt32(netObj.BoolKey("NetEnabled")),
            Installed = Convert.ToInt32(netObj.BoolKey("Installed")),
            PhysicalAdapter = Convert.ToInt32(netObj.BoolKey("PhysicalAdapter"))
        };
}

public static class WmiDns
{
    /// <summary>
    /// Returns one JSON string per Win32_NetworkAdapter object. Any exception is printed to the
    /// console and turns into an empty array, so an empty result can mean either no adapters or a
    /// failed query.
    /// </summary>
    public static string[] InstalledAdapters()
    {
        try
        {
            return WmiUtil.GetObjectsMapped(
                "Win32_NetworkAdapter",
                wmiObj => BriefWmiDeviceDescription.Build(wmiObj).ToJson());
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            return Array.Empty<string>();
        }
    }

    public static async Task<Result<bool>> Setup(uint adapterIndex, params string[] dnsServers)
    {
        try
        {
            var adaptersResult = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
            // UInt32.MaxValue marks that no adapter with the requested InterfaceIndex was seen;
            // the loop does not stop at a match, so with several matches the last one's Index is
            // kept.
            uint keyInAdapterConfiguration = UInt32.MaxValue;
            foreach (var adapter in adaptersResult)
            {
                if (adapter.Item1 == adapterIndex)
                {
                    keyInAdapterConfiguration = adapter.Item2.Uint32Key("Index");
                }
            }

            if (keyInAdapterConfiguration == UInt32.MaxValue)
            {
                return Result<bool>.Error(
                    $"Network interface '{adapterIndex}' is not found.",
                    ErrorCode.WmiCall);
            }

            // Configuration rows are keyed by the adapter's Index read above, not by its
            // InterfaceIndex: for example, interface 12 whose adapter Index is 7 is matched
            // against configuration row 7.
            var configurationResult = WmiUtil.GetObjectIndexed("Win32_NetworkAdapterConfiguration", "Index");
            foreach (var configuration in configurationResult)
            {
                if (configuration.Item1 == keyInAdapterConfiguration)
                {
                    var Conf = configuration.Item2;
                    var wmiResult = WmiDns.SetDnsOnNetworkConfiguration(Conf.ManagementObj, dnsServers);
                    // A ReturnValue from SetDNSServerSearchOrder other than 0 or 1 (success, reboot
                    // required) means failure.
                    if (wmiResult != 0 && wmiResult != 1)
                    {
                        return Result<bool>.Error(
                            $"Error setting '{adapterIndex}' on DNS values: '{string.Join(",", dnsServers)}'.",
                            ErrorCode.WmiCall);
                    }

                    return true.OkResult();
                }
            }

            return true.OkResult();
        }
        catch (Exception ex)
        {
            // The exception is reported to the caller as an error result.
            return Result<bool>.Error(ex.Message, ErrorCode.WmiCall);
        }
    }

    /// <summary>
    /// Casts to ManagementObject so the WMI method can be invoked with the given list as
    /// DNSServerSearchOrder, then returns the method's ReturnValue; the cast throws
    /// InvalidCastException for any other object.
    /// </summary>
    public static uint SetDnsOnNetworkConfiguration(ManagementBaseObject mbo, string[] dns)
    {
        var mo = (ManagementObject)mbo;

        var inParams = mo.GetMethodParameters("SetDNSServerSearchOrder");
        inParams["DNSServerSearchOrder"] = dns;
        var outParams = mo.InvokeMethod("SetDNSServerSearchOrder", inParams, null);
        var resultNetworkInterface = new WmiObjWrapper(outParams);

        return resultNetworkInterface.Uint32Key("ReturnValue");
    }

    /// <summary>
    /// Returns the GUID property of the adapter whose InterfaceIndex matches, lowercased, or an
    /// empty string when none matches.
    /// </summary>
    public static async Task<string> GetNetworkLuid(uint adapterIndex)
    {
        var adaptersResult = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
        var keys = WmiUtil.GetObjects("Win32_NetworkAdapter");

        foreach (var adapter in adaptersResult)
        {
            if (adapter.Item1 == adapterIndex)
            {
                var wmiObject = adapter.Item2;
                return wmiObject.StringKey("GUID").ToLowerInvariant();
            }
        }

        return "";
    }

    /// <summary>
    /// Registry route for DNS: resolves the adapter GUID, treats an empty GUID as not found, then
    /// writes the server list; any exception is printed and returned as a RegistryFallback error
    /// naming the adapter and servers.
    /// </summary>
    public static async Task<Result<bool>> SetDnsUsingRegistries(uint adapter, params string[] dnsAddresses)
    {
        try
        {
            var networkLuid = await GetNetworkLuid(adapter);
            if (networkLuid.Length == 0)
            {
                return Result<bool>.Error($"Network interface '{adapter}' is not found.", ErrorCode.RegistryFallback);
            }

            await SetDnsViaRegistry(networkLuid, dnsAddresses);
            return true.OkResult();
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            var dns = string.Join(",", dnsAddresses);
            return Result<bool>.Error($"Cannot set DNS via registries. Adapter: '{adapter}'. DNS: `{dns}`.", ErrorCode.RegistryFallback);
        }
    }

    public static async Task SetDnsViaRegistry(string networkLuid, params string[] dns)
    {
        var dnsString = String.Join(",", dns);
        Registry.SetValue($@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\{networkLuid}", "NameServer", dnsString);
    }

    /// <summary>
    /// Maps an InterfaceIndex to the first matching adapter's NetConnectionID, returning
    /// fallbackName when no adapter matches or when the WMI query throws.
    /// </summary>
    public static string InterfaceIndexToName(uint index, string fallbackName)
    {
        try {
            var iA = WmiUtil.GetObjects("Win32_NetworkAdapter");
            foreach (var item in iA)
            {
                if (item.Uint32Key("InterfaceIndex") == index)
                {
                    return item.StringKey("NetConnectionID"); ;
                }
            }
        }
        catch
        {
            return fallbackName;
        }

        return fallbackName;
    }
}
