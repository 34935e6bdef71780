/*
 * Collects Windows diagnostics for Meshnet over the pipe transport. These are the RemoteAccess
 * service state, the WinDivert driver's registered image path and whether the Tcpip IpEnableRouter
 * registry value is 1. All are read fresh on each call, and the stats object always reports the
 * feature as enabled.
 */
using ServiceControl;
using System.Threading.Tasks;
using Microsoft.Win32;
using BrareVan.Communication.Pipes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Service.Meshnet;

public class MeshnetGetDebugStatsGrpc : IServe<IMeshnetGetDebugStatsGrpc>, IMeshnetGetDebugStatsGrpc
{
    private const string WindowsRoutingService = "RemoteAccess";

    private const string RoutingRegistryKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
    private const string RoutingRegistryValue = "IpEnableRouter";

    private const string WinDivertDriverPathKey =
        @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\WinDivert";

    private const string WinDivertDriverPathValue = "ImagePath";

    /// <summary>
    /// GetServiceValues has no awaits, so it runs synchronously and any exception comes back inside
    /// the returned task.
    /// </summary>
    public Task<MeshnetDebugStats> ServiceValues()
    {
        return GetServiceValues();
    }

    private async Task<MeshnetDebugStats> GetServiceValues()
    {
        return new MeshnetDebugStats
        {
            ServiceState = GetServiceState(WindowsRoutingService),
            WinDivertInstallPath = GetWinDivertDriverRegistryPath(),
            IsIpEnabled = IsIpRoutingRegistrySet(),
            IsMeshnetFcEnabled = true
        };
    }

    private static bool IsIpRoutingRegistrySet()
    {
        try
        {
            // A missing value yields the supplied default 0, so the result is false. A non-integer
            // value makes the cast throw, which the catch turns into false. Only exactly 1 gives
            // true.
            return (int?)Registry.GetValue(RoutingRegistryKey, RoutingRegistryValue, 0) is 1;
        }
        catch
        {
            return false;
        }
    }

    private static string GetWinDivertDriverRegistryPath()
    {
        // Off Windows there is no registry, so no driver is registered.
        if (!OperatingSystem.IsWindows())
        {
            return string.Empty;
        }

        // GetValue returns null when the key itself is absent, which the ?? turns into an empty
        // string.
        return (string?)Registry.GetValue(WinDivertDriverPathKey, WinDivertDriverPathValue, string.Empty) ??
               string.Empty;
    }

    private static string GetServiceState(string serviceName)
    {
        // The controller is disposed as soon as its status text is read.
        using var sc = ServiceControllers.Open(serviceName);
        return sc.Status.ToString();
    }
}
