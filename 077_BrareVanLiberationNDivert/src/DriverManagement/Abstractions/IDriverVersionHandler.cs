/*
 * Declares driver version queries (from an open handle, and for the running, bundled and installed
 * drivers) plus two yes/no checks, one for installed and one for running on a handle.
 */
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.OS.Drivers;
using System;

namespace BrareVan.Liberation.NDivert.DriverManagement.Abstractions
{
    internal interface IDriverVersionHandler
    {
        VersionInfo AcquireVersionInfo(DriverSafeHandle driverHandle);

        Version AcquireRunningDriverVersion();

        Version AcquireBundledDriverVersion();

        DriverInfo? AcquireInstalledDriverVersionInfo();

        bool IsCurrentDriverInstalled();

        bool IsCurrentDriverRunning(DriverSafeHandle driverHandle);
    }
}
