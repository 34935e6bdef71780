/*
 * Registers three singletons, so one DebuggerInit instance holds the init gate and pending result
 * for the whole container, and returns a builder over the same collection so ConfigureFrom can be
 * chained.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.AlriTra.Configuration;
using BrareVan.FendaTo.AlriTra.Interfaces;

namespace BrareVan.FendaTo.AlriTra.Extensions;

public static class ServiceCollectionExtensions
{
    public static FendaToConfigurationBuilder AddFendatoLight(this IServiceCollection services)
    {
        services
            .AddSingleton<IDebuggerInit, DebuggerInit>()
            .AddSingleton<IDeveloperAnalytics, DebuggerEvents>()
            .AddSingleton<IMooseConfig, MooseConfig>();

        return new FendaToConfigurationBuilder(services);
    }
}
