/*
 * Resolves the fixed file and folder locations that the diagnostics code reads from or writes to.
 * Most locations are static fields computed once, under the install root from GetRootDirectory,
 * under the ApplicationPaths data folders, or under Windows special folders.
 * GetInstalledVersionFolder picks the highest version-named subfolder of that root. Several field
 * initializers call GetRootDirectory, so if no root is found, the first use of any static field or
 * method of the class throws TypeInitializationException, and so does every later use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Common.Registry;

namespace BrareVan.LorbeRel.Diagnostics.Common;

public static class Paths
{
    public const string SettingsFolderName = "settings";
    public const string RecordsFolderName = "records";
    public const string LogsFolderName = "logs";
    public const string TempFolderName = "Temp";
    public const string DiagnosticsFolderName = "Diagnostics";
    /// <summary>
    /// Path.Combine keeps this trailing separator, so DumpsFolder and DiagnosticsReportsFolder end
    /// with a backslash, for example root\Diagnostics\Dumps\.
    /// </summary>
    public const string DumpsFolderDirectory = "Dumps\\";
    public const string DiagnosticsReportsDirectory = "Reports\\";
    public const string SetupInformationFolderName = "inf";
    public const string SetupApiFileName = "setupapi.dev.log";
    private const string PrimaryRegistryKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{19465C24-3D5D-4327-B99F-3CC0A1D38151}_is1";
    private const string SecondaryRegistryKeyPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel";
    /// <summary>
    /// Each initializer that calls GetRootDirectory repeats the registry lookups, and the value it
    /// gets is then fixed for the rest of the process.
    /// </summary>
    public static readonly string AppExePath = Path.Combine(GetRootDirectory(), "LorbeRel.exe");
    public static readonly string SetupApiPath = Path.Combine(
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows),
        SetupInformationFolderName,
        SetupApiFileName);
    public static readonly string AppLogsFolder = Path.Combine(ApplicationPaths.LocalAppData, LogsFolderName);
    public static readonly string LocalAppDataFolder = ApplicationPaths.LocalAppData;
    public static readonly string DiagnosticsReportsFolder = Path.Combine(GetRootDirectory(), DiagnosticsFolderName, DiagnosticsReportsDirectory);
    public static readonly string DumpsFolder = Path.Combine(GetRootDirectory(), DiagnosticsFolderName, DumpsFolderDirectory);
    public static readonly string ServiceLogsFolder = Path.Combine(ApplicationPaths.CommonAppData, LogsFolderName);
    public static readonly string ServiceUserSettingsFolder = Path.Combine(ApplicationPaths.CommonAppData, SettingsFolderName);
    public static readonly string RecordsFolder = Path.Combine(ApplicationPaths.CommonAppData, RecordsFolderName);
    public static readonly string CommonAppDataFolder = ApplicationPaths.CommonAppData;
    public static readonly string UserTempFolder = Path.Combine(
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
        TempFolderName);
    public static readonly string SystemTempFolder = Path.Combine(
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows),
        TempFolderName);
    public static readonly string UpdaterLogsFolder = Path.Combine(
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
        "MelranexUpdater",
        LogsFolderName);
    public static readonly string ThreatProtectionFolder = Path.Combine(
        GetRootDirectory(),
        "DraviRel ThreatProtection");
    public static readonly string TalbeZoFolder = Path.Combine(GetRootDirectory(), Constants.TalbeZoName);
    public static readonly string VisualCppRuntimeFolder = Path.Combine(ApplicationPaths.CommonAppData, "VCRuntime");
    public static readonly string WindowsTempFolder = Path.Combine(
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows),
        "SystemTemp");
    public static readonly string SandboxDriverLogPath = Path.Combine(SystemTempFolder, "sandbox-driver.log");

    /// <summary>
    /// Lists the immediate subfolders of the install root, keeps those whose names parse as
    /// System.Version, and returns the highest. The comparison is numeric for each component, so
    /// from 2.9.5, 2.10.0 and logs it returns 2.10.0, and a folder named 3 is skipped because
    /// Version needs at least two parts.
    /// </summary>
    public static string GetInstalledVersionFolder()
    {
        var path = GetRootDirectory();

        var latest = Directory.EnumerateDirectories(path)
            .Select((path) =>
            {
                var folderName = Path.GetFileName(path);
                if (!System.Version.TryParse(folderName, out var version))
                {
                    return (version: null as System.Version, path: null as string);
                }

                return (version: version, path: path);
            })
            .Where(x => x.version is not null)
            .OrderByDescending(x => x.version)
            .FirstOrDefault();

        // When no folder qualified, latest is a default tuple with a null path, and this fallback
        // turns it into the exception below.
        var versionFolder = latest.path ?? string.Empty;
        if (!string.IsNullOrEmpty(versionFolder) && Directory.Exists(versionFolder))
        {
            return versionFolder;
        }

        throw new DirectoryNotFoundException("Could not determine the app version folder.");
    }

    public static string GetRootDirectory()
    {
        // Candidates are produced lazily, so FirstOrDefault stops at the first usable one and
        // skips the remaining lookups. A null registry result becomes an empty string, which the
        // filter then rejects.
        static IEnumerable<string> GetCandidates()
        {
            yield return RegistryReader.TryFetchLocalMachineRegistryValue(PrimaryRegistryKeyPath, Constants.PrimaryRegistryValueName) ?? string.Empty;
            yield return RegistryReader.TryFetchLocalMachineRegistryValue(SecondaryRegistryKeyPath, Constants.SecondaryRegistryValueName) ?? string.Empty;
            var entryLocation = Assembly.GetEntryAssembly()?.Location;
            // Takes the folder that contains the entry assembly, or the parent of BaseDirectory
            // when Location is empty or there is no entry assembly.
            yield return Directory.GetParent(string.IsNullOrEmpty(entryLocation) ? AppDomain.CurrentDomain.BaseDirectory : entryLocation)?.FullName ?? string.Empty;
        }

        // A candidate counts only if it is not blank and exists on disk when this runs.
        return GetCandidates().FirstOrDefault(path => !string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
            ?? throw new DirectoryNotFoundException("Could not determine the root folder.");
    }
}
