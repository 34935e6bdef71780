/*
 * Abstracts the monitoring check so callers can await it with a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ThreatProtectionService.Domain.Monitoring;

public interface IBridaLiaMonitoring
{
    Task StopFeaturesIfBridaLiaIsNotRunning(CancellationToken ct);
}
