/*
 * Registers the sample view model used by test views as a scoped service and returns the
 * collection for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Dashboard.Test.ViewModels;

namespace BrareVan.LorbeRel.Shell.Dashboard.Test;

internal static class ServiceCollectionExtensions
{
    public static IServiceCollection AddTestViews(this IServiceCollection services)
    {
        return services
            .AddScoped<MockViewModel>();
    }
}
