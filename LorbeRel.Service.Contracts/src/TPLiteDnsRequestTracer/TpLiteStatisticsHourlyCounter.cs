namespace LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;

public sealed class TpLiteStatisticsHourlyCounter
{
    public DateTime Timestamp { get; init; }
    public int AdsAndTrackersBlocked { get; init; }
    public int MaliciousWebsitesBlocked { get; init; }
}
