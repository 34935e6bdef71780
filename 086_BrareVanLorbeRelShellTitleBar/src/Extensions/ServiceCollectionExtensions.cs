/*
 * Registers the title bar with Caliburn.Micro and the DI container. The view model's assembly is
 * added to AssemblySource so its views can be located, and the zone and view model are registered
 * as singletons.
 */
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.TitleBar.ViewModels;
using BrareVan.LorbeRel.Shell.TitleBar.Views;
using BrareVan.LorbeRel.Shell.TitleBar.Zone;

namespace BrareVan.LorbeRel.Shell.TitleBar.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddTitlebar(this IServiceCollection services)
    {
        AssemblySource.Instance.Add(typeof(TitleBarViewModel).Assembly);

        services.AddSingleton<ITitleBarZone, TitleBarZone>()
            .AddSingleton<ITitleBarViewModel, TitleBarViewModel>();

        services.AddContentViews();

        return services;
    }
    
    private static IServiceCollection AddContentViews(this IServiceCollection services)
    {
        // The content views are transient, so each resolve creates a new control instance.
        return services.AddTransient<SearchInputView>()
            .AddTransient<RightButtonView>()
            .AddTransient<LeftButtonView>();
    }
}
