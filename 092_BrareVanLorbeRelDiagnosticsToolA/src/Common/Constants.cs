/*
 * Holds compile-time names for the product, its executables, services and related components, and
 * the registry value names that point to the install folder.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Common;

internal static class Constants
{
    public const string ProductName = "LorbeRel";
    public const string DiagnosticsToolName = "LorbeRel.DiagnosticsTool";
    public const string OpenVpnName = "openvpn-lorberel";
    public const string ServiceName = "lorberel-service";
    public const string ThreatProtectionServiceName = "dravirel-threatprotection-service";
    public const string NDivertName = "NDivert";
    public const string UpdaterName = "MelranexUpdater";
    public const string ThreatProtectionName = "DraviRel ThreatProtection";
    /// <summary>
    /// Built from the constants above, giving lorberel-service.exe and LorbeRel.exe.
    /// </summary>
    public const string ServiceExeName = $"{ServiceName}.exe";
    public const string AppExeName = $"{ProductName}.exe";
    public const string PrimaryRegistryValueName = "InstallLocation";
    public const string SecondaryRegistryValueName = "InstallPath";
}
