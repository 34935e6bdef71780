namespace ThreatProtectionService.Core.Interfaces.Analytics;

/// <summary>
/// Starts the service's developer analytics once, at service start.
/// </summary>
public interface IAnalyticsSettings
{
    Task Init();
}
