/*
 * Registers TimeToConnectReporter as the single shared ITimeToConnectReporter, so each consumer in
 * the container receives the same instance.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Reporting;

public static class TimeToConnectReportingModule
{
    public static IServiceCollection AddTimeToConnectReporting(this IServiceCollection services)
        => services.AddSingleton<ITimeToConnectReporter, TimeToConnectReporter>();
}
