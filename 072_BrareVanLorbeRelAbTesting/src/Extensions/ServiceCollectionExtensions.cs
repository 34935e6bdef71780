/*
 * Registers both services as singletons, so one group set serves the whole app; IBridaLiaContext
 * and IConfiguration must be registered too.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.AbTesting.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddAbTesting(this IServiceCollection services) =>
        services
            .AddSingleton<IAnalyticsTestingManager, AnalyticsTestingManager>()
            .AddSingleton<ITestingGroupCalculator, TestingGroupCalculator>();
}
