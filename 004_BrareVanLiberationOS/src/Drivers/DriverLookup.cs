/*
 * Resolves Windows driver details from two sources: a single driver's service key under the local
 * machine registry, and the full list printed by driverquery.exe. The per-name lookup reads the
 * key's values and passes ImagePath to DriverPathLocator to find the file on disk. It then reads
 * the file and product versions from that file. The listing starts driverquery as a hidden child
 * process, parses its CSV output row by row, and fills only the module and display names. Listing
 * failures are logged and not thrown, and a missing service key in the lookup yields null.
 */
namespace BrareVan.Liberation.OS.Drivers;

using FileSystem;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using WindowsRegistry;
using ServiceWindows = Microsoft.Win32;

public class DriverLookup : IDriverLookup
{
    private const string ServicesPath = @"SYSTEM\CurrentControlSet\Services";
    private const string DisplayNameField = @"DisplayName";
    private const string GroupField = @"Group";
    private const string ImagePathField = @"ImagePath";
    private const string TypeField = @"Type";
    private const string StartField = @"Start";
    private const string DriverQueryAppPath = @"C:\Windows\System32\driverquery.exe";
    private const string DriverQueryParam = @"/fo csv";

    private readonly IRegistryManager _registryManager;
    private readonly ILogger<DriverLookup> _logger;

    public DriverLookup(IRegistryManager registryManager, ILogger<DriverLookup> logger)
    {
        _registryManager = registryManager;
        _logger = logger;
    }

    public DriverInfo? GetDriverInfo(string driverName)
    {
        if (!_registryManager.SubTreeExists(ServiceWindows.Registry.LocalMachine,
                $"{ServicesPath}\\{driverName}"))
        {
            return null;
        }

        // Name is taken from the registry rather than copied from driverName; when that lookup
        // yields null it becomes an empty string.
        var name = _registryManager.GetLastSubkeyName(ServiceWindows.Registry.LocalMachine, $"{ServicesPath}\\{driverName}") ?? string.Empty;
        var registryValues = _registryManager.GetRegistryValues(ServiceWindows.Registry.LocalMachine, $"{ServicesPath}\\{driverName}",
            DisplayNameField, GroupField, ImagePathField, TypeField, StartField);
        var displayName = registryValues[DisplayNameField] as string ?? string.Empty;
        var group = registryValues[GroupField] as string ?? string.Empty;
        // Type and Start are expected as boxed ints; a missing value or any other value type gives
        // 0.
        var type = registryValues[TypeField] as int? ?? 0;
        var start = registryValues[StartField] as int? ?? 0;

        var value = registryValues[ImagePathField];
        var imagePath = value as string ?? string.Empty;

        // filePath falls back to the raw ImagePath when no candidate form exists on disk, and
        // VersionInfo then returns null for both versions.
        var filePath = DriverPathLocator.GetDriverFilePath(imagePath);
        var fileVersion = VersionInfo.GetFileVersion(filePath);
        var productVersion = VersionInfo.GetProductVersion(filePath);

        return new DriverInfo
        {
            Name = name,
            DisplayName = displayName,
            Group = group,
            ImagePath = imagePath,
            FilePath = filePath,
            Type = type,
            Start = start,
            FileVersion = fileVersion,
            ProductVersion = productVersion
        };
    }

    /// <summary>
    /// Returns an empty array when driverquery.exe is absent; on any exception while starting or
    /// parsing, the drivers read so far are kept and returned.
    /// </summary>
    public DriverInfo[] GetDriverInfo()
    {
        var drivers = new List<DriverInfo>();
        if (!File.Exists(DriverQueryAppPath))
        {
            _logger.LogError("driverquery.exe not found on machine");
            return drivers.ToArray();
        }

        try
        {
            using var process = StartDriverQuery();

            using var parser = new TextFieldParser(process.StandardOutput);
            // Lines starting with # are skipped, and quoted fields let a name containing commas
            // parse as one field.
            parser.CommentTokens = new[] { "#" };
            parser.SetDelimiters(new[] { "," });
            parser.HasFieldsEnclosedInQuotes = true;

            // Skip title field
            parser.ReadLine();

            while (!parser.EndOfData)
            {
                var fields = parser.ReadFields();
                // Rows with fewer than two fields are ignored; column 0 becomes the module name
                // and column 1 the display name, and every other DriverInfo member keeps its
                // default.
                if (fields is { Length: >= 2 })
                {
                    drivers.Add(new DriverInfo { ModuleName = fields[0], DisplayName = fields[1] });
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve driver information");
        }

        return drivers.ToArray();
    }

    /// <summary>
    /// Redirecting standard output requires UseShellExecute to be false; the caller owns the
    /// returned process and disposes it.
    /// </summary>
    private static Process StartDriverQuery()
    {
        var process = new Process
        {
            StartInfo = new ProcessStartInfo(DriverQueryAppPath, DriverQueryParam)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            }
        };
        process.Start();

        return process;
    }
}

/// <summary>
/// Class contains all possible path versions that can be found in registry
/// </summary>
internal static class DriverPathLocator
{
    private const string NtPathPrefix = @"\??\";
    private const string SystemRootPrefix = @"\SystemRoot\";

    /// <summary>
    /// Resolved once when the class is first used, and shared by both Windows-relative forms.
    /// </summary>
    private static readonly string _windowsRootPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);

    /// <summary>
    /// Tries each known ImagePath form in a fixed order and returns the first candidate that exists
    /// as a file. A prefix that matches but points to a missing file does not stop the search, so
    /// later forms are still tried. The relative form is last because it accepts any path not
    /// starting with a backslash.
    /// </summary>
    public static string GetDriverFilePath(string imagePath)
    {
        if (TryParseNtPath(imagePath, out var ntPath))
        {
            return ntPath;
        }

        if (TryExpandEnvironmentPath(imagePath, out var expandPath))
        {
            return expandPath;
        }

        if (TryStripDoubleQuotes(imagePath, out var noStringQuotesPath))
        {
            return noStringQuotesPath;
        }

        if (TryResolveSpecialDevicePath(imagePath, out var systemRootPath))
        {
            return systemRootPath;
        }

        if (TryResolveRelativePath(imagePath, out var winDirPath))
        {
            return winDirPath;
        }

        // If we somehow reach this piece of code, at least let the caller
        // know the file path that we have no idea of how to interpret :^)
        return imagePath;
    }

    // Image path with an NT object namespace prefix, e.g. "\??\C:\Windows\system32\drivers\x.sys"
    private static bool TryParseNtPath(string imagePath, out string strippedPath)
    {
        if (!imagePath.StartsWith(NtPathPrefix))
        {
            strippedPath = imagePath;
            return false;
        }

        strippedPath = imagePath.Substring(NtPathPrefix.Length);
        return File.Exists(strippedPath);
    }

    private static bool TryExpandEnvironmentPath(string imagePath, out string expandedPath)
    {
        if (!imagePath.StartsWith("%") && !imagePath.StartsWith("\"%"))
        {
            expandedPath = imagePath;
            return false;
        }

        // Quotes are removed after expansion, so a quoted and an unquoted form of the same
        // variable path give the same result.
        expandedPath = Environment.ExpandEnvironmentVariables(imagePath).Replace("\"", string.Empty);
        return File.Exists(expandedPath);
    }

    // Image path enclosed in double quotes
    private static bool TryStripDoubleQuotes(string imagePath, out string unquotedPath)
    {
        if (!imagePath.StartsWith("\""))
        {
            unquotedPath = imagePath;
            return false;
        }

        // Every double quote is removed, not only the outer pair.
        unquotedPath = imagePath.Replace("\"", string.Empty);
        return File.Exists(unquotedPath);
    }

    // Image path relative to the system root, e.g. "\SystemRoot\system32\lsass.exe"
    // Resulting path: C:\Windows\system32\lsass.exe
    private static bool TryResolveSpecialDevicePath(string imagePath, out string systemRootPath)
    {
        if (!imagePath.StartsWith(SystemRootPrefix))
        {
            systemRootPath = imagePath;
            return false;
        }

        var relativePath = imagePath.Substring(SystemRootPrefix.Length);
        systemRootPath = Path.Combine(_windowsRootPath, relativePath);
        return File.Exists(systemRootPath);
    }

    // Condition where an smpsvc service is registered with a listed image path: "system32\lsass.exe"
    private static bool TryResolveRelativePath(string imagePath, out string winDirPath)
    {
        if (imagePath.StartsWith(@"\"))
        {
            winDirPath = imagePath;
            return false;
        }

        // Path.Combine returns imagePath unchanged when it is already rooted, so a plain drive
        // path such as C:\Drivers\x.sys is also accepted here.
        winDirPath = Path.Combine(_windowsRootPath, imagePath);
        return File.Exists(winDirPath);
    }
}
