/*
 * Reads the application's user.config XML and turns each setting element into a "name = value"
 * text line. GetConfigPath finds the file under the base folder, and GetSettings loads it and
 * streams lines from EnumerateByElementType. That method drops some settings, shows the app lists
 * only when asked (with the home path and user name masked) and shows "True" or "False" as Enabled
 * or Disabled. Output returns the lazy iterator, so the file is found and parsed only when the
 * caller enumerates the result.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.Diagnostics.Internal.Native;
using BrareVan.Liberation.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticOutputs
{
    public class SettingsDiagnostics : IDiagnostics
    {
        /// <summary>
        /// Read once when the type is loaded. If it is null, SanitizeText returns a placeholder
        /// instead of the list.
        /// </summary>
        private static readonly string? HomePath = Environment.GetEnvironmentVariable("HOMEPATH");

        private readonly ILogger _logger;
        private readonly string _basePath;
        private readonly bool _includeInstalledApps;

        public SettingsDiagnostics(
            ILogger<SettingsDiagnostics> logger,
            string basePath,
            bool includeInstalledApps)
        {
            _logger = logger;
            // A null, empty or whitespace base path falls back to the local application data
            // folder.
            _basePath = basePath.IsNullOrWhiteSpace()
                            ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                            : basePath;
            _includeInstalledApps = includeInstalledApps;
        }

        public async Task<IEnumerable<string>> Output()
        {
            // Returns the deferred iterator, so nothing is read until the caller enumerates it.
            return GetSettings();
        }

        private IEnumerable<string> GetSettings()
        {
            var settingsPath = GetConfigPath();

            // An empty path means no config was found, and a missing file also produces no lines.
            if (!settingsPath.IsNullOrEmpty())
            {
                if (!File.Exists(settingsPath))
                {
                    yield break;
                }

                var document = XDocument.Load(settingsPath);

                foreach (var element in document.Descendants("setting"))
                {
                    foreach (var result in EnumerateByElementType(element))
                    {
                        yield return result;
                    }
                }
            }
        }

        private IEnumerable<string> EnumerateByElementType(XElement element)
        {
            // The setting's name is taken from the element's first attribute.
            switch (element.FirstAttribute.Value)
            {
                // These three settings produce no output line at all.
                case "DeviceID":
                case "RenewalToken":
                case "UniqueUserAppId":
                    break;
                case "KillSwitchApps":
                case "SplitTunnelingApps":
                    // App list contents are included only when the constructor flag allows it.
                    if (_includeInstalledApps)
                    {
                        if (string.IsNullOrEmpty(element.Value) || element.Value == "[]")
                        {
                            yield return element.FirstAttribute.Value + " = Empty list";
                        }
                        yield return element.FirstAttribute.Value + " = " + SanitizeText(element.Value);
                    }
                    break;
                default:
                    // Matching is exact and case-sensitive. For example, a setting "X" with value
                    // "True" becomes "X = Enabled", while "true" stays "X = true".
                    yield return element.Value switch
                    {
                        "True" => element.FirstAttribute.Value + " = Enabled",
                        "False" => element.FirstAttribute.Value + " = Disabled",
                        _ => element.FirstAttribute.Value + " = " + element.Value,
                    };

                    break;
            }
        }

        private static string SanitizeText(string text)
        {
            if (HomePath == null)
            {
                return "Failed to remove user sensitive data";
            }
            else
            {
                // The home path is masked before the user name. If the user name were replaced
                // first, the home path would no longer match and would be left unmasked.
                return text.Replace(PathManager.GetShortPath(HomePath), "\\Users\\*****")
                    .Replace(Environment.UserName, "*****");
            }
        }

        private string GetConfigPath()
        {
            // Searches the LorbeRel folders whose names contain "LorbeRel.exe_". The first one
            // that has a subfolder named after the entry assembly version supplies the user.config
            // file.
            var paths = Directory.EnumerateDirectories(Path.Combine(_basePath, "LorbeRel")).Where(f => f.Contains("LorbeRel.exe_"));
            var version = SandboxAssembliesCache.EntryAssemblyVersion();

            foreach (var currentPath in paths)
            {
                if (Directory.Exists(Path.Combine(currentPath, version)))
                {
                    return Path.Combine(currentPath, version, "user.config");
                }
            }
            // The empty string tells GetSettings that nothing should be read.
            _logger.LogInformation("Unable to locate user config");
            return string.Empty;
        }
    }
}
