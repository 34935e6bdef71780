/*
 * Finds the newest installed version of the application and uses it to build the base name for the
 * diagnostics archive. Candidate install directories are produced lazily, first from two
 * local-machine registry values and then from the running executable's location. The first
 * candidate that exists and contains a subfolder named like a version decides the result. The
 * archive name joins a fixed prefix, that version and the OS architecture, and drops any part that
 * is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using SystemEnvironment = System.Environment;
using RuntimeInformation = System.Runtime.InteropServices.RuntimeInformation;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public class InstalledAppInfoProvider : IInstalledAppInfoProvider
    {
        private const string PrimaryRegistryKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{19465C24-3D5D-4327-B99F-3CC0A1D38151}_is1";
        private const string SecondaryRegistryKeyPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel";
        private const string PrimaryRegistryValueName = "InstallLocation";
        private const string SecondaryRegistryValueName = "InstallPath";
        private const string BaseZipFileName = "DiagnosticsArchive";

        private readonly IRegistryManager _registryManager;

        public InstalledAppInfoProvider(IRegistryManager registryManager)
        {
            _registryManager = registryManager;
        }

        /// <summary>
        /// Candidates are tried in order, and the loop stops at the first directory that yields a
        /// version, so later registry reads and the process lookup never run once one matches.
        /// Returns null when no candidate yields a version.
        /// </summary>
        public string? ParseLatestInstalledVersion()
        {
            foreach (var possiblePath in GetPossibleInstallationPaths())
            {
                if (string.IsNullOrEmpty(possiblePath) || !Directory.Exists(possiblePath))
                {
                    continue;
                }

                var version = FindLatestVersion(possiblePath);

                if (version != null)
                {
                    return version.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// The version search runs again on every call. With version 1.10.3 on x64 the result is
        /// "DiagnosticsArchive_1.10.3_x64". When no version is found, the null entry is filtered
        /// out and the result is "DiagnosticsArchive_x64".
        /// </summary>
        public string GetDiagnosticsArchiveNameBase()
        =>
            string.Join("_",
                new[]
                {
                    BaseZipFileName,
                    ParseLatestInstalledVersion(),
                    RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant(),
                }
                .Where(s => !string.IsNullOrWhiteSpace(s)));

        /// <summary>
        /// Only subfolder names that parse as a Version count, and they compare numerically: from
        /// "1.2.0", "1.10.3" and "logs" the result is 1.10.3. DefaultIfEmpty makes Max return null
        /// instead of throwing when no name parses.
        /// </summary>
        private static Version? FindLatestVersion(string directoryPath)
        {
            return Directory.EnumerateDirectories(directoryPath)
                    .Select(dir =>
                    {
                        var name = Path.GetFileName(dir);
                        return Version.TryParse(name, out var version) ? version : null;
                    })
                    .OfType<Version>()
                    .DefaultIfEmpty()
                    .Max();
        }

        /// <summary>
        /// Each candidate is computed only when the caller asks for the next one. A registry value
        /// that is absent becomes null, and the caller skips it.
        /// </summary>
        private IEnumerable<string?> GetPossibleInstallationPaths()
        {
            yield return _registryManager.GetLocalMachineRegistryValue(PrimaryRegistryKeyPath, PrimaryRegistryValueName)?.ToString();

            yield return _registryManager.GetLocalMachineRegistryValue(SecondaryRegistryKeyPath, SecondaryRegistryValueName)?.ToString();

            using var thisProcess = Process.GetCurrentProcess();

            var mainProcessPath = thisProcess.MainModule?.FileName;
            // Without a main module file name no directory can be derived, so the sequence ends
            // after the two registry candidates.
            if (mainProcessPath is null)
            {
                yield break;
            }
            yield return Path.GetDirectoryName(mainProcessPath);
            yield return Directory.GetParent(mainProcessPath)?.FullName;
        }
    }
}
