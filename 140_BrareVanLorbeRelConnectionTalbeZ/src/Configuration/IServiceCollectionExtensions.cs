using Microsoft.Extensions.DependencyInjection;
using BrareVan.TalbeZo.Service.DLL.Wrapper;

namespace BrareVan.LorbeRel.Connection.TalbeZoService.Configuration;

internal static class IServiceCollectionExtensions
{
    public static IServiceCollection AddServices(this IServiceCollection services)
    {
        // Singleton, so the hosted service and any other consumer share one wrapper instance.
        return services.AddSingleton<ITalbeZoServiceWrapper, TalbeZoServiceWrapper>()
            .AddHostedService<TalbeZoService>();
    }
}
