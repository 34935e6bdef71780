/*
 * Contract for service-based driver install, stop and removal, INF installs through pnputil, and
 * netcfg runs.
 */
using BrareVan.Utils.Drivers.PnpUtil;

namespace BrareVan.Utils.Drivers;

public interface IDriverInstaller
{
    bool IsInstalled(string serviceName);

    void Install(DriverServiceConfig driverServiceConfig);

    void Uninstall(string serviceName);

    bool StartNetcfgProcess(string args, string workingDirectory);

    DriverInstallationResult InstallDriverFromInf(string path, bool installDevice = true);

    void StopDriver(string serviceName);
}
