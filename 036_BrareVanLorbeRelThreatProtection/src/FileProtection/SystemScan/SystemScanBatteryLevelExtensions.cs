using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

internal static class SystemScanBatteryLevelExtensions
{
    public const string BatteryLevelKey = "tp.FileProtection.SystemScanBattery";

    /// <summary>The TP service publishes the level by its enum name; a missing or unknown value reads as Normal.</summary>
    public static SystemScanBatteryLevel GetSystemScanBatteryLevel(this IStateRegistry stateRegistry) =>
        Enum.TryParse<SystemScanBatteryLevel>(stateRegistry.Get(BatteryLevelKey), out var level) ? level : SystemScanBatteryLevel.Normal;
}
