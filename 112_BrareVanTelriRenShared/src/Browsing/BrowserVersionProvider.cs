/*
 * Reports installed browser versions as System.Version objects read from registry values, and
 * returns an empty Version (0.0) whenever a value is missing or does not parse. The Firefox lookup
 * first reads the install key from any root, then falls back to the version embedded in the
 * package subkey name that IFirefoxInformationProvider finds.
 */
using System;
using System.Linq;
using BrareVan.TelriRen.Shared.WindowsRegistry;

namespace BrareVan.TelriRen.Shared.Browsing
{
    public class BrowserVersionProvider : IBrowserVersionProvider
    {
        private const string ChromeVersionRegistryPath = @"Software\Google\Chrome\BLBeacon";
        private const string FirefoxVersionRegistryPath = @"Software\Mozilla\Mozilla Firefox";
        private const string EdgeVersionRegistryPath = @"Software\Microsoft\Edge\BLBeacon";
        
        private readonly IRegistryManager _registryManager;
        private readonly IFirefoxInformationProvider _firefoxInformationProvider;

        public BrowserVersionProvider(IRegistryManager registryManager, IFirefoxInformationProvider firefoxInformationProvider)
        {
            _registryManager = registryManager;
            _firefoxInformationProvider = firefoxInformationProvider;
        }

        public Version GetChromeVersion()
        {
            // TryParse leaves result null when parsing fails, and the ?? turns that into 0.0.
            Version.TryParse(_registryManager.GetCurrentUserRegistryValue(ChromeVersionRegistryPath, "version")?.ToString(), out var result);
            return result ?? new Version();
        }

        public Version GetFirefoxVersion()
        {
            // Uses GetAnyRootRegistryValue rather than the current-user lookup the other two
            // methods use; which roots are searched is decided by IRegistryManager.
            var version = _registryManager.GetAnyRootRegistryValue(FirefoxVersionRegistryPath, "CurrentVersion")?.ToString();

            if(string.IsNullOrEmpty(version))
            {
                version = GetMsFirefoxVersion();

                if(string.IsNullOrEmpty(version))
                {
                    return new Version();
                }
            }

            // Keeps only the text before the first space, so a value such as "115.0.2 (x64 en-US)"
            // parses as 115.0.2.
            Version.TryParse(new string(version.TakeWhile(c => !c.Equals(' ')).ToArray()), out var result);
            return result ?? new Version();
        }

        public Version GetEdgeVersion()
        {
            Version.TryParse(_registryManager.GetCurrentUserRegistryValue(EdgeVersionRegistryPath, "version")?.ToString(), out var result);
            return result ?? new Version();
        }

        private string GetMsFirefoxVersion()
        {
            var registryKey = _firefoxInformationProvider.GetRegistryKeyName();
            if(!string.IsNullOrEmpty(registryKey))
            {
                return registryKey.Split('_')[1];
            }
            return null;
        }
    }
}
