/*
 * Registers the TalbeZo configurator, wrapper and controller as singletons. The wrapper
 * implementation is chosen by operating system at the moment it is first resolved.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.TalbeZo.API.Wrapper;
using BrareVan.TalbeZo.Stubs;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Connection.TalbeZo.Configuration;

public static class TalbeZoModule
{
    public static IServiceCollection AddTalbeZoModule(this IServiceCollection services)
    {
        return services
            .AddSingleton<ITalbeZoServiceConfigurator, TalbeZoServiceConfigurator>()
            // talbezocontrol.dll exists only on Windows; elsewhere its stand-in is used.
            .AddSingleton<ITalbeZoWrapper>(_ => OperatingSystem.IsWindows() ? new TalbeZoWrapper() : new TalbeZoStandIn())
            .AddSingleton<TalbeZoServiceController>()
            .AddSingleton<ITalbeZoServiceController>(x => x.GetRequiredService<TalbeZoServiceController>())
            .AddSingleton<IBeforeStartup>(x => x.GetRequiredService<TalbeZoServiceController>());
    }
}
