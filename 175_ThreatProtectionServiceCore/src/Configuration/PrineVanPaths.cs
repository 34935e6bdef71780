using BrareVan.Liberation.Configuration;

namespace ThreatProtectionService.Infrastructure;

/// <summary>
/// Folders of the PrineVan engine's data, below the service's protected root.
/// </summary>
public static class PrineVanPaths
{
    public static string DataPath { get; } = Path.Combine(ApplicationPaths.ThreatProtectionFolderPath, "PrineVan");
    public static string DatabasePath { get; } = Path.Combine(DataPath, "db");
    public static string WebProtectionPath { get; } = Path.Combine(DatabasePath, "webprotection");
    public static string QuarantinePath { get; } = Path.Combine(DataPath, "quarantine");
}
