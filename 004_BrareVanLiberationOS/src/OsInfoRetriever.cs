/*
 * Gathers operating system, firmware and .NET details for the local machine. Most of it comes from
 * HKEY_LOCAL_MACHINE values read through the injected IRegistryManager. WMI is the first source
 * for the OS name, and DotNetRuntimeIdentifier supplies the .NET runtimes. Every Try method sets
 * its out value and returns false instead of throwing when a read fails or yields nothing usable.
 * Two private registry helpers hold that shared error handling: one trims values to strings, and
 * the other accepts DWORD integers or numeric strings. GetFriendlyOsName combines several of these
 * reads into one display string.
 */
using Microsoft.Win32;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.Liberation.Shared;
using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.OS
{
    public class OsInfoRetriever : IOsInfoRetriever
    {
        private readonly IRegistryManager _registryManager;

        private const string HklmWindowsNtCurrentVersionKeyPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private const string HklmCryptographyKeyPath = @"SOFTWARE\Microsoft\Cryptography";
        private const string HklmNetFxV4FullKeyPath = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        private const string HklmSystemInformationKeyPath = @"SYSTEM\CurrentControlSet\Control\SystemInformation";
        private const string HklmSecureBootStateKeyPath = @"SYSTEM\CurrentControlSet\Control\SecureBoot\State";

        private const string ProductNameValueName = "ProductName";
        private const string CsdVersionValueName = "CSDVersion";
        private const string EditionIdValueName = "EditionID";
        private const string CurrentBuildNumberValueName = "CurrentBuildNumber";
        private const string CurrentMajorVersionNumberValueName = "CurrentMajorVersionNumber";
        private const string CurrentMinorVersionNumberValueName = "CurrentMinorVersionNumber";
        private const string CurrentVersionValueName = "CurrentVersion";
        private const string MachineGuidValueName = "MachineGuid";
        private const string NetFxReleaseValueName = "Release";
        private const string SystemManufacturerValueName = "SystemManufacturer";
        private const string SystemProductNameValueName = "SystemProductName";
        private const string UefiSecureBootEnabledValueName = "UEFISecureBootEnabled";

        private const string OsCaptionQuery = "SELECT Caption FROM Win32_OperatingSystem";
        private const string OsCaptionProperty = "Caption";

        public OsInfoRetriever(IRegistryManager registryManager)
        {
            _registryManager = registryManager;
        }

        public bool TryGetOsName(out string osName)
        {
            // WMI is tried first. Only when it fails or returns blank text is the registry
            // ProductName read, and that second call overwrites osName.
            return TryGetOsNameFromWmi(out osName) ||
                   TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, ProductNameValueName, out osName);
        }

        public bool TryGetOsEdition(out string edition)
        {
            return TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, EditionIdValueName, out edition);
        }

        public bool TryGetOsBuildNumber(out string buildNumber)
        {
            return TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, CurrentBuildNumberValueName, out buildNumber);
        }

        public bool TryGetOsVersion(out string version)
        {
            // Both parts must be read successfully. With major 10 and minor 0 the result is
            // "10.0"; if either is missing, the CurrentVersion string is returned instead. DWORD
            // values arrive as decimal text because the string helper calls ToString.
            var majorOk = TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, CurrentMajorVersionNumberValueName, out var major);
            var minorOk = TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, CurrentMinorVersionNumberValueName, out var minor);

            if (majorOk && minorOk)
            {
                version = major + "." + minor;
                return true;
            }

            return TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, CurrentVersionValueName, out version);
        }

        public bool TryGetMachineGuid(out string machineGuid)
        {
            return TryReadLocalMachineStringValue(HklmCryptographyKeyPath, MachineGuidValueName, out machineGuid);
        }

        public bool TryGetInstalledNetFrameworkVersion(out string version)
        {
            version = string.Empty;

            // Release is read as an integer and mapped by MapToNetFrameworkVersion. A value below
            // the lowest threshold maps to an empty string, so the method returns false.
            if (!TryReadLocalMachineIntValue(HklmNetFxV4FullKeyPath, NetFxReleaseValueName, out var releaseKey))
            {
                return false;
            }

            version = MapToNetFrameworkVersion(releaseKey);
            return version.Length > 0;
        }

        public bool TryGetInstalledDotNetRuntimeVersions(out string versions)
        {
            // Each runtime is rendered as its name, a space and its version, and the entries are
            // joined with a comma and a space.
            static string Format(DotnetRuntime runtime) => $"{runtime.RuntimeName} {runtime.RuntimeVersion}";

            versions = string.Empty;
            try
            {
                var runtimes = DotNetRuntimeIdentifier.GetInstalledDotNetRuntimes();
                // An empty list is reported as failure, and so is any exception from starting
                // dotnet.exe. A timed-out run also gives an empty list.
                if (runtimes.Length == 0)
                {
                    return false;
                }

                versions = string.Join(", ", runtimes.Select(Format));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool TryGetSystemManufacturer(out string manufacturer)
        {
            return TryReadLocalMachineStringValue(HklmSystemInformationKeyPath, SystemManufacturerValueName, out manufacturer);
        }

        public bool TryGetSystemProductName(out string productName)
        {
            return TryReadLocalMachineStringValue(HklmSystemInformationKeyPath, SystemProductNameValueName, out productName);
        }

        public string GetArchitecture()
        {
            // Reports the architecture of the operating system, not of the current process.
            return RuntimeInformation.OSArchitecture.SafeToLowercaseString();
        }

        public bool TryGetSecureBootStatus(out bool isEnabled)
        {
            isEnabled = false;

            if (!TryReadLocalMachineIntValue(HklmSecureBootStateKeyPath, UefiSecureBootEnabledValueName, out var value))
            {
                return false;
            }

            // Only a stored 1 counts as enabled. Any other integer still returns true with
            // isEnabled false, because the read itself succeeded.
            isEnabled = value == 1;
            return true;
        }

        public string GetFriendlyOsName()
        {
            // The return values of the reads are ignored, and each part that comes back null or
            // empty is simply left out. For example, product name P, no CSD version, a 64-bit OS,
            // version 10.0 and build 12345 give "P 64-bit (10.0, Build 12345)". With no product
            // name, the string starts with a space.
            var friendlyName = "";

            TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, ProductNameValueName, out var productName);
            TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, CsdVersionValueName, out var version);

            if (!string.IsNullOrEmpty(productName))
            {
                friendlyName += productName;
            }

            if (!string.IsNullOrEmpty(version))
            {
                friendlyName += " " + version;
            }

            friendlyName += " " + (Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
            friendlyName += " (";

            TryGetOsVersion(out var osVersion);
            if (!string.IsNullOrEmpty(osVersion))
            {
                friendlyName += osVersion;
            }

            TryReadLocalMachineStringValue(HklmWindowsNtCurrentVersionKeyPath, CurrentBuildNumberValueName, out var buildNumber);
            if (!string.IsNullOrEmpty(buildNumber))
            {
                friendlyName += ", Build " + buildNumber;
            }

            friendlyName += ")";
            return friendlyName;
        }

        private static bool TryGetOsNameFromWmi(out string osName)
        {
            osName = string.Empty;

            try
            {
                using var searcher = new ManagementObjectSearcher(OsCaptionQuery);
                using var results = searcher.Get();

                // The first non-blank Caption among the results is taken and passed through
                // TrimOrDefault. An empty result or any WMI exception returns false, so
                // TryGetOsName can fall back to the registry.
                osName = results.Cast<ManagementBaseObject>()
                    .Select(result => result[OsCaptionProperty]?.ToString())
                    .Where(value => !string.IsNullOrWhiteSpace(value))
                    .FirstOrDefault()
                    .TrimOrDefault();

                return osName.Length > 0;
            }
            catch
            {
                return false;
            }
        }

        private bool TryReadLocalMachineStringValue(string registryPath, string valueName, out string value)
        {
            value = string.Empty;

            try
            {
                // An absent value falls back to the empty default, which gives length zero and so
                // false. Any exception from the registry manager also returns false.
                var rawValue = _registryManager.GetRegistryValue(Registry.LocalMachine, registryPath, valueName, string.Empty);
                value = rawValue?.ToString().TrimOrDefault();
                return value.Length > 0;
            }
            catch
            {
                return false;
            }
        }

        private bool TryReadLocalMachineIntValue(string registryPath, string valueName, out int value)
        {
            value = 0;

            try
            {
                // The null default keeps a missing value apart from a stored zero. A DWORD arrives
                // as int and is used directly. Other types are accepted only if their text parses
                // as an integer, such as the string "1".
                var rawValue = _registryManager.GetRegistryValue(Registry.LocalMachine, registryPath, valueName, null);

                if (rawValue is int intValue)
                {
                    value = intValue;
                    return true;
                }

                return rawValue != null && int.TryParse(rawValue.ToString(), out value);
            }
            catch
            {
                return false;
            }
        }

        private static string MapToNetFrameworkVersion(int releaseKey)
        {
            // Thresholds are checked from newest to oldest, so the first one the key reaches wins.
            // Both 528040 and 530000 give "4.8", while 500000 falls through to "4.7.2".
            if (releaseKey >= 533320) return "4.8.1 or newer";
            if (releaseKey >= 528040) return "4.8";
            if (releaseKey >= 461808) return "4.7.2";
            if (releaseKey >= 461308) return "4.7.1";
            if (releaseKey >= 460798) return "4.7";
            if (releaseKey >= 394802) return "4.6.2";
            if (releaseKey >= 394254) return "4.6.1";
            if (releaseKey >= 393295) return "4.6";
            if (releaseKey >= 379893) return "4.5.2";
            if (releaseKey >= 378675) return "4.5.1";
            if (releaseKey >= 378389) return "4.5";
            return string.Empty;
        }
    }
}
