using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Configuration;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Adds a main zone tab; the view is a singleton and the registration (read by the main zone,
    /// which places it by id from "Zones:Main") gets its availability bound to the provider.
    /// </summary>
    public static IServiceCollection AddToMainZone<TView>(this IServiceCollection services, string id, Action<MainZoneItemRegistration> configure)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(id);
        var registration = new MainZoneItemRegistration(id, typeof(TView));
        configure(registration);
        return services
            .AddSingleton(typeof(TView))
            .AddSingleton(provider => registration.BindAvailability(provider));
    }
}
