/*
 * Builds an OperatingSystemInfo from Environment.OSVersion, flagging Windows NT releases whose
 * major version is below 10.
 */
using System;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Cachers
{
    public class OsInfoCacher : IOsInfoCacher
    {
        public OperatingSystemInfo PopulateCache()
        {
            return new OperatingSystemInfo(Environment.OSVersion.Version, Environment.OSVersion.Platform, IsWindows7Or8());
        }
        
        private bool IsWindows7Or8()
        {
            var version = Environment.OSVersion.Version;
            // A major version below 10 covers every earlier NT release, so 6.0 counts as well as
            // 6.1 and 6.3.
            return Environment.OSVersion.Platform == PlatformID.Win32NT && version.Major < 10;
        }
    }
}
