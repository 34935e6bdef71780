using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.PeriodicTasks.Controllers;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.PeriodicTasks.Extensions;

/// <summary>
/// Extensions for Periodic tasks service collection
/// </summary>
public static class PeriodicTasksServiceCollectionExtensions
{
    /// <summary>
    /// Add periodic task dependencies
    /// </summary>
    /// <param name="services">Service collection</param>
    /// <param name="outputDirectory">Directory to store times storage file</param>
    /// <returns><see cref="IServiceCollection"/> implementation with periodic task configuration applied.</returns>
    public static IServiceCollection AddPeriodicTasks(this IServiceCollection services, string outputDirectory)
    {
        // The storage and the time manager are singletons, so all persisted tasks share one times
        // file and one in-memory collection.
        return services
            .AddPeriodicTaskCreation()
            .AddStorage(outputDirectory)
            .AddSingleton<PeriodicTasksTimeManager>()
            .AddSingleton<IPeriodicTaskFactory, PeriodicTaskFactory>();
    }

    private static IServiceCollection AddPeriodicTaskCreation(this IServiceCollection services)
    {
        // Each resolution of IPeriodicTask gives a new task with TimeSpan.MaxValue as its
        // interval. It will not tick until the caller sets a real interval or triggers it
        // manually.
        return services.AddTransient(context =>
            context.GetRequiredService<IPeriodicTaskFactory>().Create(TimeSpan.MaxValue));
    }

    private static IServiceCollection AddStorage(this IServiceCollection services, string outputDirectory)
    {
        // An empty outputDirectory gives an empty file name, so times are kept only in memory and
        // every write fails and is logged.
        return services.AddSingleton<ITimesStorage>(ctx => new PeriodicTasksTimesStorage(outputDirectory,
                                                       ctx.GetRequiredService<ILogger<PeriodicTasksTimesStorage>>()));
    }
}
