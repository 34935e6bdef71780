using System;
using System.Diagnostics.CodeAnalysis;
using BrareVan.LorbeRel.Protect.Zone.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Protect.Zone.Extensions;

/// <summary>
/// Provides a set of static (Shared in Visual Basic) methods for perform dependency injection registration
/// operations.
/// </summary>
public static class ServiceCollectionExtensions
{
	/// <summary>
	/// Registers a transient service of the type specified in <typeparamref name="TView"/> with a service collection
	/// and provides an opportunity to add metadata information for the service
	/// </summary>
	/// <typeparam name="TView">Type of the service to register</typeparam>
	/// <param name="services">The service collection</param>
	/// <param name="weight">Weight can define what order will be used when presenting items in UI.</param>
	/// <param name="configure">An Action <see cref="ProtectZoneItemRegistration"/> to configure the metadata information
	/// for the created service</param>
	/// <returns>A reference to this instance after the operation has completed.</returns>
	public static IServiceCollection AddToProtectPillar<TView>(this IServiceCollection services, int weight,
			[DisallowNull] Action<ProtectZoneItemRegistration> configure)
	{
		// Create a new service item registration
		var viewRegistration = new ProtectZoneItemRegistration(weight, typeof(TView));
		// and allow to configure it
		configure(viewRegistration);

		// Register for anyone to use, it does not matter if it has view model for it or not.
		return services.AddTransient(typeof(TView))
			// Create a view item
			.AddSingleton(viewRegistration);
    }

    /// <summary>
    /// Registers a transient view and its metadata information with a service collection
    /// </summary>
    /// <typeparam name="TView">Type of the view to register</typeparam>
    /// <typeparam name="TViewModel">Type of the view model to register</typeparam>
    /// <param name="services">The service collection</param>
    /// <param name="weight">Weight can define what order will be used when presenting items in UI.</param>
    /// <param name="configure">An optional Action to configure the metadata information
    /// for the created service</param>
    /// <returns>A reference to this instance after the operation has completed</returns>
    public static IServiceCollection AddToProtectPillar<TView, TViewModel>(
        this IServiceCollection services, int weight, Action<ProtectZoneItemRegistration>? configure = default)
    {
        // The delegate runs right away, before the registration is added, so all metadata is fixed
        // at startup. Only TView is added here; TViewModel is recorded on the metadata but not
        // registered in the container.
        return services.AddToProtectPillar<TView>(weight, registration =>
        {
            // Runs before WithViewModel, so TViewModel always overrides any view model type that
            // configure sets. A null configure is allowed and skipped.
            configure?.Invoke(registration);
            // Register the service with the view model
            _ = registration.WithViewModel<TViewModel>();
        });
    }
}
