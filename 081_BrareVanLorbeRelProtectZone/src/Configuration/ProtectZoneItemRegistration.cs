using System;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Protect.Zone.Configuration;

/// <summary>
/// Records a view and it's registration information. Used to configure a view in the main window.
/// </summary>
/// <param name="Weight">Weight can define what order will be used when 
/// presenting items in UI. It can be also used to filter
/// certain zone items.</param>
/// <param name="ViewType">View type, we assume that view models are <see cref="IAvailabilityState"/>.</param> 
public sealed record ProtectZoneItemRegistration(
    [DisallowNull] int Weight, [DisallowNull] Type ViewType)
{
    /// <summary>
    /// Stays null unless WithViewModel is called; the default! only silences the nullable warning,
    /// so readers must check for null.
    /// </summary>
    public Type ViewModelType { get; private set; } = default!;

    /// <summary>
    /// Register a view model type for the view. Use this in case the view had a different lifetime than the
    /// view model.
    /// Views should be registered with common weight and view types. 
    /// </summary>
    /// <typeparam name="T">View model type to register.</typeparam>
    /// <returns>Same instance for method chaining.</returns>
    public ProtectZoneItemRegistration WithViewModel<T>()
    {
        // Each call replaces the previous value, so the last call wins.
        ViewModelType = typeof(T);
        return this;
    }
}
