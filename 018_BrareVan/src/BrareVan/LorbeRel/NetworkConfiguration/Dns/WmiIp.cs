/*
 * Assigns static IPv4 addresses to an adapter through WMI. SetIp resolves the adapter's
 * InterfaceIndex to its Win32_NetworkAdapter Index, finds the Win32_NetworkAdapterConfiguration
 * row with that Index and calls its EnableStatic method. The lookups must run in that order
 * because configuration rows are keyed by Index. A missing adapter, a missing configuration and an
 * unsuccessful return code all come back as WmiCall errors, while exceptions from WMI are not
 * caught here.
 */
using System;
using System.Management;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace BrareVan.LorbeRel.NetworkConfiguration.Dns;

public static class WmiIp
{
    public static Result<bool> SetIp(uint adapterIndex, string[] ipAddress, string[] subnetMask)
    {
        var adaptersResult = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
        // UInt32.MaxValue stands for no matching adapter; since the loop does not stop, the last
        // match's Index wins.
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

        var configurationResult = WmiUtil.GetObjectIndexed("Win32_NetworkAdapterConfiguration", "Index");
        foreach (var configuration in configurationResult)
        {
            if (configuration.Item1 == keyInAdapterConfiguration)
            {
                var Conf = configuration.Item2;

                var wmiResult = WmiIp.SetIpOnNetworkConfiguration(Conf.ManagementObj, ipAddress, subnetMask);

                // EnableStatic returns 0 or 1 on success; any other code is put into the error
                // message.
                if (wmiResult != 0 && wmiResult != 1)
                {
                    return Result<bool>.Error(
                        $"Error setting IP '{string.Join(".", ipAddress)}', subnetMask '{string.Join(".", subnetMask)}' in adapter '{adapterIndex}'. Error code: {wmiResult}",
                        ErrorCode.WmiCall);
                }

                return true.OkResult();
            }
        }

        // Reached when the adapter exists but no configuration row carries its Index.
        return Result<bool>.Error(
                $"Network interface index'{keyInAdapterConfiguration}' is not found while applying IP",
                ErrorCode.WmiCall);
    }

    /// <summary>
    /// ipAddress and subnetMask are passed to EnableStatic as parallel arrays, so element i of each
    /// describes the same address.
    /// </summary>
    private static uint SetIpOnNetworkConfiguration(ManagementBaseObject mbo, string[] ipAddress, string[] subnetMask)
    {
        var mo = (ManagementObject)mbo;

        var inParams = mo.GetMethodParameters("EnableStatic");
        inParams["IPAddress"] = ipAddress;
        inParams["SubnetMask"] = subnetMask;
        var outParams = mo.InvokeMethod("EnableStatic", inParams, null);
        var resultNetworkInterface = new WmiObjWrapper(outParams);

        return resultNetworkInterface.Uint32Key("ReturnValue");
    }
}
