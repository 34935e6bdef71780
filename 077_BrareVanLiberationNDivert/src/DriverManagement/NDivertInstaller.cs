using Microsoft.Extensions.Logging;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.Utils.Drivers;

namespace BrareVan.Liberation.NDivert.DriverManagement;

/// <summary>
/// Installs the bundled NDivert driver file as an automatically started kernel driver service.
/// </summary>
internal class NDivertInstaller(
    IDriverInstaller driverInstaller,
    INDivertServiceManager nDivertServiceManager,
    INDivertConfiguration configuration,
    ILogger<NDivertInstaller> logger) : INDivertInstaller
{
    private const uint ServiceAllAccess = 0xF01FF;
    private const uint ServiceKernelDriver = 0x1;
    private const uint ServiceAutoStart = 0x2;
    private const uint ServiceErrorNormal = 0x1;

    public bool IsDriverInstalled() => driverInstaller.IsInstalled(Constants.DriverName);

    public void Install()
    {
        logger.LogInformation("Installing NDivert driver from {path}", configuration.DriverSysPath);
        driverInstaller.Install(new DriverServiceConfig(
            Constants.DriverName,
            Constants.DriverDisplayName,
            ServiceAllAccess,
            ServiceKernelDriver,
            ServiceAutoStart,
            ServiceErrorNormal,
            configuration.DriverSysPath,
            Constants.DriverLoadOrderGroup,
            Constants.DriverDependencies));
    }

    public void Uninstall()
    {
        logger.LogInformation("Uninstalling NDivert driver");
        // The running driver is stopped first, so the service is removed at once rather than
        // marked for deletion.
        nDivertServiceManager.StopService();
        driverInstaller.Uninstall(Constants.DriverName);
    }
}
