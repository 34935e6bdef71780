using System.Diagnostics;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.Liberation.OS.Drivers;

namespace BrareVan.Liberation.NDivert.DriverManagement;

/// <summary>
/// Compares the bundled driver file with the installed and the running driver. Versions are
/// major.minor.build, where build is the file's private part, as the driver reports its own.
/// </summary>
internal class DriverVersionHandler(
    INDivertWrapper nDivertWrapper,
    IDriverAcquirer driverAcquirer,
    IDriverLookup driverLookup,
    INDivertConfiguration configuration) : IDriverVersionHandler
{
    public VersionInfo AcquireVersionInfo(DriverSafeHandle driverHandle) => nDivertWrapper.GetVersionInfo(driverHandle);

    public Version AcquireRunningDriverVersion()
    {
        using var driverHandle = driverAcquirer.ResilientlyAcquireDriverHandle();
        return AcquireVersionInfo(driverHandle).SysVersion;
    }

    public Version AcquireBundledDriverVersion()
    {
        var fileVersion = FileVersionInfo.GetVersionInfo(configuration.DriverSysPath);
        return new Version(fileVersion.FileMajorPart, fileVersion.FileMinorPart, fileVersion.FilePrivatePart);
    }

    public DriverInfo? AcquireInstalledDriverVersionInfo() => driverLookup.GetDriverInfo(Constants.DriverName);

    public bool IsCurrentDriverInstalled() =>
        AcquireInstalledDriverVersionInfo()?.FileVersion is { } installed
        && new Version(installed.Major, installed.Minor, installed.Revision) == AcquireBundledDriverVersion();

    public bool IsCurrentDriverRunning(DriverSafeHandle driverHandle) =>
        AcquireVersionInfo(driverHandle).SysVersion == AcquireBundledDriverVersion();
}
