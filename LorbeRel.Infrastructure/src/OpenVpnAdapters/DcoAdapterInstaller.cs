using BrareVan.Utils.Drivers;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

/// <summary>
/// Auto-activated: installs the data-channel-offload driver and its adapter at startup when its
/// service is missing and the package ships with the service.
/// </summary>
public class DcoAdapterInstaller
{
    public DcoAdapterInstaller(IDriverInstaller driverInstaller, IDcoDriverPathProvider pathProvider,
        ILogger<DcoAdapterInstaller> logger)
    {
        var infPath = pathProvider.DriverInfPath;
        if (driverInstaller.IsInstalled(OpenVpnDrivers.DcoServiceName) || !File.Exists(infPath))
        {
            return;
        }

        var result = driverInstaller.InstallDriverFromInf(infPath);
        logger.LogInformation("DCO adapter install finished with {ExitCode}", result.ExitCode);
    }
}
