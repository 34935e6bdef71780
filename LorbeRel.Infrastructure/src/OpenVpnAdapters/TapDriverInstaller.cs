using BrareVan.Utils.Drivers;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

/// <summary>
/// Auto-activated: installs the TAP driver package (without a device) at startup when its service
/// is missing and the package ships with the service.
/// </summary>
public class TapDriverInstaller
{
    public TapDriverInstaller(IDriverInstaller driverInstaller, ILogger<TapDriverInstaller> logger)
    {
        if (driverInstaller.IsInstalled(OpenVpnDrivers.TapServiceName) || !File.Exists(OpenVpnDrivers.TapInfPath))
        {
            return;
        }

        var result = driverInstaller.InstallDriverFromInf(OpenVpnDrivers.TapInfPath, installDevice: false);
        logger.LogInformation("TAP driver install finished with {ExitCode}", result.ExitCode);
    }
}
