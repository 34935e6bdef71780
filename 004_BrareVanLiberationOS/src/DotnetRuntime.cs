/*
 * Turns lines naming a runtime, its version and a bracketed install path into DotnetRuntime
 * objects. Every public entry point funnels into the private TryParse(Regex, ...), which matches
 * the case-insensitive pattern, reads groups 1, 3 and 4, and checks the version with
 * Version.TryParse. Single-string Parse throws on failure, while the array overload drops
 * failures.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BrareVan.Liberation.OS;

public sealed class DotnetRuntime
{
    /// <summary>
    /// Group 1 is the name, group 2 the App or All suffix inside it, group 3 the version and group
    /// 4 the bracket contents: "Microsoft.NETCore.App 8.0.1 [C:\dotnet]" yields name
    /// Microsoft.NETCore.App, version 8.0.1 and path C:\dotnet.
    /// </summary>
    private const string DotNetDesktopRuntimeVersionPattern =
    """
    ^(Microsoft\.\w+\.(App|All)) (\d+.\d+.\d+) \[(.+)\]$
    """;

    private const int PatternGroupMatchCount = 5;
    private const int RuntimeNameGroupIndex = 1;
    private const int VersionGroupIndex = 3;
    private const int InstalledPathGroupIndex = 4;

    public string RuntimeName { get; }

    public Version RuntimeVersion { get; }

    public string InstalledPath { get; }

    internal DotnetRuntime(string runtimeName, Version runtimeVersion, string installedPath)
    {
        RuntimeName = runtimeName;
        RuntimeVersion = runtimeVersion;
        InstalledPath = installedPath;
    }

    public static DotnetRuntime Parse(string runtimeInformation)
    {
        if (runtimeInformation is null)
        {
            throw new ArgumentNullException(nameof(runtimeInformation));
        }

        if (!TryParse(runtimeInformation, out DotnetRuntime? dotnetRuntime))
        {
            throw new ArgumentException($"Unable to parse dotnet runtime information.", nameof(runtimeInformation));
        }

        return dotnetRuntime;
    }

    public static DotnetRuntime[] Parse(string[] runtimeInformation)
    {
        // One regex serves all lines; unparseable, null or empty entries are silently dropped, so
        // the result can be shorter than the input.
        Regex pattern = CreateParsingRegex();

        List<DotnetRuntime> dotnetRuntimes = new(runtimeInformation.Length);
        foreach (var runtime in runtimeInformation)
        {
            if (TryParse(pattern, runtime, out DotnetRuntime? dotnetRuntime))
            {
                dotnetRuntimes.Add(dotnetRuntime);
            }
        }

        return dotnetRuntimes.ToArray();
    }

    public static bool TryParse(string runtimeInformation, out DotnetRuntime? dotnetRuntime)
    {
        return TryParse(CreateParsingRegex(), runtimeInformation, out dotnetRuntime);
    }

    private static Regex CreateParsingRegex()
    {
        return new Regex(DotNetDesktopRuntimeVersionPattern, RegexOptions.IgnoreCase);
    }

    private static bool TryParse(Regex pattern, string runtimeInformation, out DotnetRuntime? dotnetRuntime)
    {
        dotnetRuntime = null;
        if (string.IsNullOrEmpty(runtimeInformation))
        {
            return false;
        }

        Match match = pattern.Match(runtimeInformation);

        // Count includes group 0, so five means groups 1 to 4 all exist.
        if (!match.Success || match.Groups.Count < PatternGroupMatchCount)
        {
            return false;
        }

        string runtimeName = match.Groups[RuntimeNameGroupIndex].Value;
        string runtimeVersion = match.Groups[VersionGroupIndex].Value;
        string installedPath = match.Groups[InstalledPathGroupIndex].Value;

        // A line can match but hold a version Version.TryParse rejects, such as a component past
        // int range; the out value then carries version 0.0, yet false is returned.
        if (!Version.TryParse(runtimeVersion, out Version? version))
        {
            dotnetRuntime = new DotnetRuntime(runtimeName, new Version(), installedPath);
            return false;
        }

        dotnetRuntime = new DotnetRuntime(runtimeName, version, installedPath);

        return true;
    }
}
