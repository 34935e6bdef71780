using System.Net.NetworkInformation;
using BrareVan.Utils.Drivers;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

/// <summary>
/// Auto-activated: adds a TAP adapter at startup when the machine has none (in any state).
/// </summary>
public class TapAdapterInstaller
{
    public TapAdapterInstaller(IDriverInstaller driverInstaller, ILogger<TapAdapterInstaller> logger)
    {
        var hasAdapter = NetworkInterface.GetAllNetworkInterfaces()
            .Any(ni => ni.Description.StartsWith(OpenVpnDrivers.TapAdapterDescription, StringComparison.OrdinalIgnoreCase));
        if (hasAdapter || !File.Exists(OpenVpnDrivers.TapInfPath))
        {
            return;
        }

        var result = driverInstaller.InstallDriverFromInf(OpenVpnDrivers.TapInfPath);
        logger.LogInformation("TAP adapter install finished with {ExitCode}", result.ExitCode);
    }
}
