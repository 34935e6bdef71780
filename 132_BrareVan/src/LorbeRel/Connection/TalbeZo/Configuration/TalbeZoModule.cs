using Microsoft.Extensions.DependencyInjection;
using BrareVan.TalbeZo.API.Wrapper;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Connection.TalbeZo.Configuration;

public static class TalbeZoModule
{
    public static IServiceCollection AddTalbeZoModule(this IServiceCollection services)
    {
        // The controller is registered as a concrete singleton and both interfaces resolve to that
        // one instance; registering it twice would split its lock and state.
        return services
            .AddSingleton<ITalbeZoServiceConfigurator, TalbeZoServiceConfigurator>()
            .AddSingleton<ITalbeZoWrapper, TalbeZoWrapper>()
            .AddSingleton<TalbeZoServiceController>()
            .AddSingleton<ITalbeZoServiceController>(x => x.GetRequiredService<TalbeZoServiceController>())
            .AddSingleton<IBeforeStartup>(x => x.GetRequiredService<TalbeZoServiceController>());
    }
}
