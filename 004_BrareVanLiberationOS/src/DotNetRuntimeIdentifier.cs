/*
 * Finds the installed .NET runtimes by running the 64-bit dotnet.exe under Program Files with
 * --list-runtimes and passing its output lines to DotnetRuntime.Parse. Both
 * IsRequiredDotNetRuntimeInstalled checks filter that list to the desktop runtime and a major
 * version, and they turn any failure into false. GetInstalledDotNetRuntimes lets exceptions
 * through to its caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;

namespace BrareVan.Liberation.OS;

public static class DotNetRuntimeIdentifier
{
    private const string DotNetDesktopRuntimeName = "Microsoft.WindowsDesktop.App";
    private const string DotNetFolder = "dotnet";
    private const string DotNetExe = "dotnet.exe";
    private const string ProgramFiles64 = "%ProgramW6432%";
    /// <summary>
    /// Lazy runs GetDotNetPath only on first access, in its default thread-safe mode, so the path
    /// stays fixed for the rest of the process.
    /// </summary>
    private static readonly Lazy<string> DotNetPath = new Lazy<string>(GetDotNetPath);
    private const int DotNetVersionsProcessTimeoutInMilliseconds = 30 * 1000; // 30 seconds

    public static bool IsRequiredDotNetRuntimeInstalled(string minVersion)
    {
        try
        {
            // Only a runtime with the same major version and at least the given version counts.
            // For "6.0.5", 6.0.10 matches, but 6.0.2 and 7.0.0 do not. A malformed string makes
            // Version.Parse throw, which ends as false.
            var minRuntimeVersion = Version.Parse(minVersion);
            return GetInstalledDotNetRuntimes()
                .Where(r => r.RuntimeName.Equals(DotNetDesktopRuntimeName, StringComparison.InvariantCultureIgnoreCase))
                .Where(r => r.RuntimeVersion.Major == minRuntimeVersion.Major && r.RuntimeVersion >= minRuntimeVersion)
                .ToArray().Length > 0;
        }
        catch
        {
            return false; // We return 'false', in case of any exception thrown out (os should restart after dotnet installation)
        }
    }

    public static bool IsRequiredDotNetRuntimeInstalled(int majorRuntimeVersion)
    {
        try
        {
            return GetInstalledDotNetRuntimes()
                .Where(r => r.RuntimeName.Equals(DotNetDesktopRuntimeName, StringComparison.InvariantCultureIgnoreCase))
                .Where(r => r.RuntimeVersion.Major == majorRuntimeVersion)
                .ToArray().Length > 0;
        }
        catch
        {
            return false; // We return 'false', in case of any exception thrown out (os should restart after dotnet installation)
        }
    }
    
    public static DotnetRuntime[] GetInstalledDotNetRuntimes()
    {
        return DotnetRuntime.Parse(GetDotNetVersions());
    }

    private static string GetDotNetPath()
    {
        // If the variable is undefined, ExpandEnvironmentVariables leaves the text unchanged, and
        // Process.Start later fails on that path.
        var programFiles = Environment.ExpandEnvironmentVariables(ProgramFiles64);
        return Path.Combine(programFiles, DotNetFolder, DotNetExe);
    }

    private static string[] GetDotNetVersions()
    {
        using (var process = new Process())
        {
            process.StartInfo = new ProcessStartInfo
            {
                FileName = DotNetPath.Value,
                Arguments = "--list-runtimes",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            process.Start();
            // A run that has not exited within 30 seconds yields no lines, which callers see as no
            // runtimes installed.
            if (!process.WaitForExit(DotNetVersionsProcessTimeoutInMilliseconds))
            {
                return Array.Empty<string>();
            }
            // StringSplitOptions.None keeps empty entries, such as the one after a trailing
            // newline, so DotnetRuntime.Parse receives them too.
            return process.StandardOutput.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }
    }
}
