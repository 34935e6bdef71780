using System;
using BrareVan.Utils.Drivers.PnpUtil;

namespace BrareVan.Utils.Drivers.TapDriver;

/// <summary>
/// Decides whether the bundled TAP driver is missing or older than the installer's version.
/// </summary>
public class TapDevices : ITapDevices
{
    private const string TapLorbeRelDevice = "TAP-LorbeRel Windows Adapter";
    private static Version _currentVersion;

    /// <summary>
    /// Checks if the driver needs to be installed based on the
    /// current driver state and the installer version.
    /// </summary>
    /// <param name="installerVersion">Version of the installer.</param>
    /// <returns>True if the driver needs to be installed, false otherwise.</returns>
    public bool ShouldInstallLorbeRelDriver(Version installerVersion)
    {
        var driverInformation = PnpUtility.GetDriverInformation(TapLorbeRelDevice);

        // Driver version could not be determined if the driver is not installed
        var shouldInstallNewDriver = driverInformation.Status != DriverStatus.VersionIdentified;
        _currentVersion = driverInformation.Version;

        if (shouldInstallNewDriver)
        {
            return true;
        }

        return installerVersion > _currentVersion;
    }
}
