/*
 * Declares how an array of scan results turns into one threat type and outcome pair.
 */
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Domain.Interfaces;

public interface IScanResultInterpreter
{
    (ThreatType ThreatType, ScanOutcome ScanOutcome) ProcessResult(ScanResult[] scanResults);
}
