/*
 * A central table of folder and file locations used when gathering help desk data. It covers fixed
 * names, paths under the Windows and common application data folders, and paths beneath the
 * installation root. The root is found by trying candidates in order: two registry install values,
 * then the entry assembly's folder. The first candidate that names an existing directory wins.
 * Fields that depend on the root are computed when the class is first used, so an unresolvable
 * root makes that first access fail.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LorbeRel.Service.HelpDesk;

internal static class Paths
{
    public const string SettingsFolderName = "settings";

    public const string RecordsFolderName = "records";

    public const string TempFolderName = "Temp";

    public const string DiagnosticsFolderName = "Diagnostics";

    public const string SetupInformationFolderName = "inf";

    public const string SetupApiFileName = "setupapi.dev.log";

    public const string DiagnosticsReportsDirectory = "Reports";

    public static readonly string SetupApiPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.Windows),
        SetupInformationFolderName,
        SetupApiFileName);

    /// <summary>
    /// Computed during static initialization. If no candidate root exists, GetRootDirectory throws,
    /// and the first use of Paths surfaces a TypeInitializationException.
    /// </summary>
    public static readonly string DiagnosticsReportsFolder = Path.Combine(GetRootDirectory(), DiagnosticsFolderName, DiagnosticsReportsDirectory);

    public static readonly string ServiceLogsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "logs");

    public static readonly string ServiceUserSettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "settings");

    public static readonly string RecordsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "records");

    public static readonly string SystemTempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), TempFolderName);

    public static readonly string UpdaterLogsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PelmeVik", "logs");

    private const string PrimaryRegistryKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{19465C24-3D5D-4327-B99F-3CC0A1D38151}_is1";

    private const string SecondaryRegistryKeyPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel";

    public const string PrimaryRegistryValueName = "InstallLocation";

    public const string SecondaryRegistryValueName = "InstallPath";

    /// <summary>
    /// A lazy sequence, so a later candidate, including its registry read, is evaluated only when
    /// the earlier ones were rejected.
    /// </summary>
    private static IEnumerable<string> BasePaths
    {
        get
        {
            // A missing key or value becomes an empty string, which GetRootDirectory skips.
            yield return FetchLocalMachineRegistryValueOrDefault(PrimaryRegistryKeyPath, PrimaryRegistryValueName) ?? string.Empty;

            yield return FetchLocalMachineRegistryValueOrDefault(SecondaryRegistryKeyPath, SecondaryRegistryValueName) ?? string.Empty;

            var entryLocation = Assembly.GetEntryAssembly()?.Location;
            // Falls back to the AppDomain base directory when the entry assembly is absent or has
            // an empty location, then takes that path's parent directory.
            yield return Directory.GetParent(string.IsNullOrEmpty(entryLocation) ? AppDomain.CurrentDomain.BaseDirectory : entryLocation)?.FullName ?? string.Empty;
        }
    }

    public static readonly string ThreatProtectionFolder = Path.Combine(GetRootDirectory(), "DraviRel ThreatProtection");

    public static string GetUserTempFolder(string localAppDataPath)
    {
        return Path.Combine(localAppDataPath, TempFolderName);
    }

    public static string GetAppLogsFolder(string localAppDataPath)
    {
        return Path.Combine(localAppDataPath, "LorbeRel", "logs");
    }

    public static string GetLocalAppDataFolder(string localAppDataPath)
    {
        return Path.Combine(localAppDataPath, "LorbeRel");
    }

    /// <summary>
    /// Rejects blank candidates and ones not present on disk. When all three are rejected it throws
    /// rather than returning null.
    /// </summary>
    private static string GetRootDirectory() =>
        BasePaths.FirstOrDefault(path => !string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
        ?? throw new DirectoryNotFoundException("Could not determine the root folder.");

    private static string? FetchLocalMachineRegistryValueOrDefault(string subKeyPath, string valueName)
    {
        try
        {
            using RegistryKey lm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            using RegistryKey? key = lm.OpenSubKey(subKeyPath);
            return key?.GetValue(valueName)?.ToString();
        }
        catch
        {
            return null;
        }
    }
}
