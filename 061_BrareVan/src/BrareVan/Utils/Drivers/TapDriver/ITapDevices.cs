/*
 * Decides whether the installer's driver version should be installed.
 */
using System;

namespace BrareVan.Utils.Drivers.TapDriver;

public interface ITapDevices
{
    bool ShouldInstallLorbeRelDriver(Version installerVersion);
}
