using Microsoft.Extensions.DependencyInjection;
using BrareVan.TalbeZo.Service.DLL.Wrapper;
using BrareVan.TalbeZo.Stubs;

namespace BrareVan.LorbeRel.Connection.TalbeZoService.Configuration;

internal static class IServiceCollectionExtensions
{
    public static IServiceCollection AddServices(this IServiceCollection services)
    {
        // Singleton, so the hosted service and any other consumer share one wrapper instance.
        // talbezosvc.dll exists only on Windows; elsewhere its stand-in is used.
        return (OperatingSystem.IsWindows()
                ? services.AddSingleton<ITalbeZoServiceWrapper, TalbeZoServiceWrapper>()
                : services.AddSingleton<ITalbeZoServiceWrapper, TalbeZoServiceStandIn>())
            .AddHostedService<TalbeZoService>();
    }
}
