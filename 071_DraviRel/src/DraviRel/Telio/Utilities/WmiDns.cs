using System;
using System.Management;
using System.Threading.Tasks;
using Microsoft.Win32;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace DraviRel.Telio.Utilities
{
    /// <summary>
    /// Sets adapter DNS servers either through WMI or directly in the registry.
    /// </summary>
    public static class WmiDns
    {
        /// <summary>
        /// Returns one JSON string per adapter, in query order. Any failure yields an empty array
        /// instead of throwing.
        /// </summary>
        public static string[] InstalledAdapters()
        {
            try
            {
                return WmiUtil.GetObjectsMapped("Win32_NetworkAdapter", wmiObj => BriefWmiDeviceDescription.Build(wmiObj).ToJson());
            }
            catch (Exception X)
            {
                Console.WriteLine(X);
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// This is an alternative to <inheritdoc cref="SetDnsUsingRegistries"/>.
        /// It's being done using Network Configuration of the OS.
        /// This is usually called the slow path and it takes a while but it's most compliant with the OS. Changes aren't committed to disk.
        /// </summary>
        public static async Task<Result<bool>> Setup(int adapterIndex, params string[] dnsServers)
        {
            try
            {
                // adapterIndex is an InterfaceIndex, but the configuration class is keyed by
                // Index, so map one to the other first.
                var adapters = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
                // uint.MaxValue marks "not found". The loop does not stop at a match, so if
                // several adapters share the InterfaceIndex, the last one in sorted order wins.
                var index = uint.MaxValue;
                foreach (var netObj in adapters)
                {
                    if (netObj.Item1 == adapterIndex)
                    {
                        index = netObj.Item2.Uint32Key("Index");
                    }
                }

                if (index == uint.MaxValue)
                {
                    return Result<bool>.Error($"Network interface '{adapterIndex}' is not found.", ErrorCode.AdapterNotFound);
                }

                // Find the configuration row whose Index equals the adapter's Index.
                var networkConfigurations = WmiUtil.GetObjectIndexed("Win32_NetworkAdapterConfiguration", "Index");
                foreach (var ncVariant in networkConfigurations)
                {
                    if (ncVariant.Item1 == index)
                    {
                        var networkConfiguration = ncVariant.Item2;
                        var returnCode = SetDnsOnNetworkConfiguration(networkConfiguration.ManagementObj, dnsServers);
                        // A ReturnValue of 0 or 1 (success, reboot required) counts as success.
                        if (returnCode != 0 && returnCode != 1)
                        {
                            return Result<bool>.Error($"Error setting '{adapterIndex}' on DNS values: '{string.Join(",", dnsServers)}'.", ErrorCode.AdapterNotFound);
                        }

                        return true.OkResult();
                    }
                }

                // In case we don't find the interface in the list we just return OK so that the app doesn't
                // fail entirely.
                return true.OkResult();
            }
            catch (Exception X)
            {
                return Result<bool>.Error(X.Message, ErrorCode.AdapterNotFound);
            }
        }

        /// <summary>
        /// Invokes SetDNSServerSearchOrder and returns its ReturnValue. The cast throws
        /// InvalidCastException if mbo is not a ManagementObject.
        /// </summary>
        public static uint SetDnsOnNetworkConfiguration(ManagementBaseObject mbo, string[] dns)
        {
            var managementObject = (ManagementObject)mbo;

            // Invoke the method and obtain the return values.
            var inParams = managementObject.GetMethodParameters("SetDNSServerSearchOrder");
            // The array order is the order in which the servers are queried.
            inParams["DNSServerSearchOrder"] = dns;
            var outParams = managementObject.InvokeMethod("SetDNSServerSearchOrder", inParams, null);

            var outReturn = new WmiObjWrapper(outParams);
            return outReturn.Uint32Key("ReturnValue");
        }

        /// <summary>
        /// Returns the lower-cased GUID of the first adapter whose InterfaceIndex matches, or an
        /// empty string when none does.
        /// </summary>
        public static async Task<string> GetNetworkLuid(int adapterIndex)
        {
            // WMIDump is used because we have intermitent issues with querying WMI. Using two methods is a backup method
            var allConfigurationsWMIDump = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");

            var allConfigurationsDetailedExplanation = WmiUtil.GetObjects("Win32_NetworkAdapter");
            foreach (var adapter in allConfigurationsWMIDump)
            {
                if (adapter.Item1 == adapterIndex)
                {
                    var adapterManageObj = adapter.Item2;

                    return adapterManageObj.StringKey("GUID").ToLowerInvariant();
                }
            }

            return "";
        }

        /// <summary>
        /// This is an alternative to <inheritdoc cref="Setup"/>.
        /// Here we're doing the changes directly in the registry ensuring safer operation that doesn't need to wait for the capricious timeouts.
        /// Changes applied to registry are committed to disk.
        /// </summary>
        public static async Task<Result<bool>> SetDnsUsingRegistries(int adapter, params string[] dnsAddresses)
        {
            try
            {
                var networkLuid = await GetNetworkLuid(adapter);
                if (string.IsNullOrEmpty(networkLuid))
                {
                    return Result<bool>.Error($"Network interface '{adapter}' is not found.", ErrorCode.AdapterNotFound);
                }

                await SetDnsViaRegistry(networkLuid, dnsAddresses);

                return true.OkResult();
            }
            catch (Exception X)
            {
                // Any failure, in the lookup or in the registry write, becomes a DnsError result
                // instead of an exception.
                Console.WriteLine(X);
                var dns = string.Join(",", dnsAddresses);
                return Result<bool>.Error($"Cannot set DNS via registries. Adapter: '{adapter}'. DNS: `{dns}`.", ErrorCode.DnsError);
            }
        }

        /// <summary>
        /// This method is used by <inheritdoc cref="SetDnsUsingRegistries" />.
        /// Here we're doing the changes directly in the registry. Changes applied to registry are committed to disk.
        /// </summary>
        public static async Task SetDnsViaRegistry(string networkLuid, params string[] dns)
        {
            var csvDns = string.Join(",", dns);
            // Registry.SetValue creates the key if it is missing. Writing under HKEY_LOCAL_MACHINE
            // needs administrative rights, otherwise it throws.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + networkLuid,
                "NameServer", csvDns);
        }

        /// <summary>
        /// Maps an InterfaceIndex to its NetConnectionID. Returns fallbackName when no adapter
        /// matches or WMI throws. A matched adapter without a NetConnectionID returns null, not the
        /// fallback.
        /// </summary>
        public static string InterfaceIndexToName(uint index, string fallbackName)
        {
            try
            {
                foreach (var iface in WmiUtil.GetObjects("Win32_NetworkAdapter"))
                {
                    var keyInterfaceIndex = iface.Uint32Key("InterfaceIndex");

                    if (keyInterfaceIndex == index)
                    {
                        return iface.StringKey("NetConnectionID");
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
}
