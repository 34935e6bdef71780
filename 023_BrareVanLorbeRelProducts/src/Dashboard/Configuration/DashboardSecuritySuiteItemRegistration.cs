using System;

namespace BrareVan.LorbeRel.Products.Dashboard.Configuration;

/// <summary>
/// DashboardSecuritySuiteItemRegistration.
/// </summary>
public sealed record DashboardSecuritySuiteItemRegistration(int Weight, Type ViewType)
{
    /// <summary>
    /// Kept apart from IsAvailable until BindAvailability supplies the service provider it needs.
    /// </summary>
    private Func<IServiceProvider, bool>? _availabilityPredicate;

    /// <summary>
    /// Gets the ViewModel type.
    /// </summary>
    public Type? ViewModelType { get; private set; }

    /// <summary>
    /// Gets the property that indicates whether this view should be rendered in the dashboard.
    /// If the property is not set, a constant value of true is assigned to this property.
    /// </summary>
    public Func<bool> IsAvailable { get; private set; } = () => true;

    /// <summary>
    /// Registers <typeparamref name="T"/> view model for this view.
    /// </summary>
    public DashboardSecuritySuiteItemRegistration WithViewModel<T>()
    {
        ViewModelType = typeof(T);

        return this;
    }

    /// <summary>
    /// Sets the <see cref="IsAvailable"/> to the property resolved via the given predicate.
    /// </summary>
    public DashboardSecuritySuiteItemRegistration WithAvailability(
        Func<IServiceProvider, bool> isAvailable)
    {
        // Rejects null so a missing predicate cannot surface later as a failure inside
        // IsAvailable.
        ArgumentNullException.ThrowIfNull(isAvailable);

        _availabilityPredicate = isAvailable;

        return this;
    }

    /// <summary>
    /// Without a predicate, IsAvailable stays constant true. The predicate runs on every
    /// IsAvailable call, not once, so its result can change over time.
    /// </summary>
    internal DashboardSecuritySuiteItemRegistration BindAvailability(IServiceProvider serviceProvider)
    {
        // Copying to a local fixes the predicate the closure uses, even if WithAvailability runs
        // again later.
        var isAvailable = _availabilityPredicate;
        if (isAvailable is not null)
        {
            IsAvailable = () => isAvailable(serviceProvider);
        }

        return this;
    }
}
