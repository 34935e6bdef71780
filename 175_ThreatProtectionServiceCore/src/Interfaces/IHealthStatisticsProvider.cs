namespace ThreatProtectionService.Core.Interfaces;

public interface IHealthStatisticsProvider
{
    int ProcessUptimeInMinutes();
    int OsUptimeInMinutes(int environmentTickCount);
}
