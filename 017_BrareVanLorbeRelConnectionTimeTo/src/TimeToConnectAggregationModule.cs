/*
 * Registers the aggregator and its analytics sender as singletons, and lets the host force the
 * aggregator to be created.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.TimeToConnect.Analytics;

namespace BrareVan.LorbeRel.Connection.TimeToConnect;

public static class TimeToConnectAggregationModule
{
    public static IServiceCollection AddTimeToConnectAggregation(this IServiceCollection services) =>
        services.AddSingleton<TimeToConnectAggregator>()
            .AddSingleton<ITimeToConnectAnalyticsSender, TimeToConnectAnalyticsSender>();

    /// <summary>
    /// The resolved instance is discarded. Resolving it runs the constructor, which subscribes to
    /// the notifications; without this call nothing is tracked until something else resolves the
    /// aggregator.
    /// </summary>
    public static void ActivateTimeToConnectAggregation(this IServiceProvider provider) =>
        provider.GetRequiredService<TimeToConnectAggregator>();
}
