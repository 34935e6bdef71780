using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;

/// <summary>
/// Registration half of the navigation: each target adds a <see cref="NavigationTargetConfiguration"/>
/// keyed by its segment name, which the navigation pipeline's configuration resolver reads.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// The root (empty) segment that every URI starts with resolves the single <typeparamref name="T"/>.
    /// </summary>
    public static IServiceCollection AddNavigationRoot<T>(this IServiceCollection services) where T : class
        => services.AddSingleton<T>()
            .AddNavigationTarget(NavigationSegment.Root.Name, configuration => configuration.ForViewModel<T>().ResolveNewInstance());

    /// <summary>
    /// A new <typeparamref name="T"/> is resolved in its own scope on each navigation to <paramref name="name"/>
    /// and disposed with the scope once it is deactivated.
    /// </summary>
    public static IServiceCollection AddTransientNavigationTarget<T>(this IServiceCollection services, string name) where T : class
        => services.AddTransient<T>()
            .AddNavigationTarget(name, configuration => configuration.ForViewModel<T>().ResolveNewInstance().Unload());

    public static IServiceCollection AddNavigationTarget(this IServiceCollection services, string name, Action<NavigationTargetConfiguration> configure)
    {
        var configuration = new NavigationTargetConfiguration().UseName(name);
        configure(configuration);
        return services.AddKeyedSingleton(name, configuration);
    }
}
