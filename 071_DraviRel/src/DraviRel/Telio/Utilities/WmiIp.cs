/*
 * Assigns static IP addresses to a network adapter through WMI in two lookups. The adapter's
 * InterfaceIndex is matched in Win32_NetworkAdapter to find its WMI Index, and that Index is
 * matched in Win32_NetworkAdapterConfiguration, whose EnableStatic method applies the addresses
 * and masks. A missing adapter, a missing configuration or a failing return code each come back as
 * a Result error.
 */
using System;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace DraviRel.Telio.Utilities
{
    public static class WmiIp
    {
        public static Result<bool> SetIp(int adapterIndex, string[] ipAddress, string[] subnetMask)
        {
            var adapters = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
            // uint.MaxValue serves as the not-found marker.
            var index = uint.MaxValue;
            // The loop does not stop at a match, so with duplicate InterfaceIndex values the last
            // one listed wins.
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
            
            var networkConfigurations = WmiUtil.GetObjectIndexed("Win32_NetworkAdapterConfiguration", "Index");
            foreach (var ncVariant in networkConfigurations)
            {
                if (ncVariant.Item1 == index)
                {
                    var networkConfiguration = ncVariant.Item2;
                    var returnCode = SetIpOnNetworkConfiguration(networkConfiguration.ManagementObj, ipAddress, subnetMask);
                    // A ReturnValue other than 0 or 1 (success, reboot required) is reported, with the
                    // code included in the message.
                    if (returnCode != 0 && returnCode != 1)
                    {
                        // Null arrays are joined as empty so that the message can still be built.
                        var ips = string.Join(",", ipAddress ?? Array.Empty<string>());
                        var masks = string.Join(",", subnetMask ?? Array.Empty<string>());
                        return Result<bool>.Error($"Error setting IP '{ips}', subnetMask '{masks}' in adapter '{adapterIndex}'. Error code: {returnCode}",
                            ErrorCode.AdapterNotFound);
                    }
                    return true.OkResult();
                }    
            }

            // Reached when the adapter has an Index but no configuration object carries that
            // Index.
            return Result<bool>.Error($"Network interface index'{index}' is not found while applying IP", ErrorCode.AdapterNotFound);
        }

        private static uint SetIpOnNetworkConfiguration(System.Management.ManagementBaseObject mbo, string[] ipAddress, string[] subnetMask)
        {
            var managementObject = (System.Management.ManagementObject)mbo;

            // Invoke the method and obtain the return values.
            var inParams = managementObject.GetMethodParameters("EnableStatic");
            inParams["IPAddress"] = ipAddress;
            inParams["SubnetMask"] = subnetMask;
            var outParams = managementObject.InvokeMethod("EnableStatic", inParams, null);

            // A missing ReturnValue reads as 0 through the wrapper, which the caller counts as
            // success.
            var outReturn = new WmiObjWrapper(outParams);
            return outReturn.Uint32Key("ReturnValue");
        }

    }
}
