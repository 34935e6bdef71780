using BrareVan.Utils.Drivers;

namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Manages a driver service: install from a configuration, uninstall, start and stop by name, and
/// check whether the driver at a path is installed at the current version.
/// </summary>
public interface IDriverManager
{
    void Install(DriverServiceConfig driverServiceConfig);

    void Uninstall(string driverName);

    void Start(string driverName);

    void Stop(string driverName);

    bool IsCurrentVersionInstalled(string driverPath, string driverName);
}
