namespace LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;

public static class TpLiteStatisticsCommands
{
    public sealed record GetDailySummaryLite(DateTime DateFrom, DateTime DateTo);
}
