/*
 * Locates the browser in the registry in two ways. The first is the install key under
 * RegistryPath, whose CurrentVersion value names a subkey holding PathToExe. The second is the
 * per-user Windows app-package repository, where a subkey name contains "Mozilla.Firefox".
 * GetFirefoxPath tries the install key first and falls back to building the executable path inside
 * the package's root folder. GetRegistryKeyName exposes the matching package subkey name, which
 * BrowserVersionProvider splits to obtain a version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrareVan.TelriRen.Shared.WindowsRegistry;

namespace BrareVan.TelriRen.Shared.Browsing
{
    public class FirefoxInformationProvider : IFirefoxInformationProvider
    {
        private const string FirefoxFromMsVersionRegistryPath = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\Repository\Packages";
        private const string RegistryPath = @"SOFTWARE\Mozilla\Mozilla Firefox";
        private const string RegistryKey = "CurrentVersion";
        private const string RegistryValueName = "PathToExe";
        
        private readonly IRegistryManager _registryManager;

        public FirefoxInformationProvider(IRegistryManager registryManager)
        {
            _registryManager = registryManager;
        }

        public string GetRegistryKeyName()
        {
            // A null list from the registry manager is treated as no subkeys; the first name
            // containing the marker wins, and null is returned when none does.
            var subKeys = _registryManager.GetCurrentUserSubKeyNames(FirefoxFromMsVersionRegistryPath) ?? new List<string>();
            return subKeys.FirstOrDefault(s => s.Contains("Mozilla.Firefox"));
        }

        public bool GetFirefoxPath(out string firefoxPath)
        {
            // Returns true as soon as the install-key path is non-empty; when both lookups fail,
            // the out value holds null or an empty string and the method returns false.
            firefoxPath = GetFirefoxPathFromRegistry();
            
            if(!string.IsNullOrEmpty(firefoxPath))
            {
                return true;
            }
            
            firefoxPath = GetMsFirefoxExePath();
            return !string.IsNullOrEmpty(firefoxPath);
        }
        
        private string GetFirefoxPathFromRegistry()
        {
            var currentVersion = _registryManager.GetAnyRootRegistryValue(RegistryPath, RegistryKey);
            // For a CurrentVersion of "1.0 (x64 en-US)", this reads PathToExe from
            // RegistryPath\1.0 (x64 en-US)\Main.
            var key = $@"{RegistryPath}\{currentVersion}\Main";
            // The as-cast yields null for a missing or non-string value.
            return _registryManager.GetAnyRootRegistryValue(key, RegistryValueName) as string;
        }

        private string GetMsFirefoxExePath()
        {
            var subKeys = _registryManager.GetCurrentUserSubKeyNames(FirefoxFromMsVersionRegistryPath) ?? new List<string>();
            var filteredSubKey = subKeys.FirstOrDefault(s => s.Contains("Mozilla.Firefox"));
            if(string.IsNullOrEmpty(filteredSubKey))
            {
                return null;
            }

            // Path.Combine joins with a backslash on Windows, which forms the registry path of the
            // package subkey.
            var packageRootFolder = _registryManager.GetCurrentUserRegistryValue(Path.Combine(FirefoxFromMsVersionRegistryPath, filteredSubKey), "PackageRootFolder") as string;
            if(!string.IsNullOrEmpty(packageRootFolder))
            {
                // The executable sits under VFS\ProgramFiles\Firefox Package Root inside the
                // package's root folder.
                return Path.Combine(packageRootFolder, "VFS", "ProgramFiles", "Firefox Package Root", "firefox.exe");
            }

            return null;
        }
    }
}
