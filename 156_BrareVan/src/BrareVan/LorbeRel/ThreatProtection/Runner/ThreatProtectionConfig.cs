/*
 * Builds the service executable path as the running executable's directory, then the DraviRel
 * ThreatProtection folder, then dravirel-threatprotection-service.exe. When that directory is null
 * or empty, Path.Combine with an empty root yields just the bare file name, a relative path.
 */
using System.IO;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public static class ThreatProtectionConfig
{
    private const string ThreatProtectionFolder = "DraviRel ThreatProtection";

    public static string GetThreatProtectionAppPath()
    {
        return Path.Combine(GetThreatProtectionRootDirectory(),
            "dravirel-threatprotection-service.exe");
    }

    private static string GetThreatProtectionRootDirectory()
    {
        var rootDirectory = GetRootDirectory();
        if (string.IsNullOrEmpty(rootDirectory))
        {
            return string.Empty;
        }

        return Path.Combine(rootDirectory, ThreatProtectionFolder);
    }

    private static string? GetRootDirectory()
    {
        return Path.GetDirectoryName(SandboxAssembliesCache.ExecutablePath);
    }
}
