/*
 * Exposes the battery classification that gates system scans.
 */
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Domain.Services.FileProtection;

public interface ISystemScanBatteryGuard
{
    SystemScanBatteryLevel Level { get; }
}
